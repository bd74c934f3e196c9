/*
 * Lets color animations read and write a color without knowing which component holds it.
 * SetGameObject picks a getter and setter delegate pair for the object, and SetColor and GetColor
 * just call them, so SetGameObject must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// アルファ値ベース
/// </summary>
public abstract class AnimeColorBase : AnimeBase
{
    // カラー参照用関数
    private Action<Color> _funcSetColor;
    private Func<Color> _funcGetColor;

    /// <summary>
    /// オブジェクトの指定
    /// <summary>
    public override void SetGameObject(GameObject obj)
    {
        base.SetGameObject(obj);
        SetColorReference(obj.transform);
    }


    // 適応したいColorの型によって参照用関数を定義する
    /// <summary>
    /// カラー参照用関数を設定
    /// </summary>
    private void SetColorReference(Action<Color> funcSet, Func<Color> funcGet){
        _funcSetColor = funcSet;
        _funcGetColor = funcGet;
    }

    /// <summary>
    /// カラー参照用関数を、トランスフォームから取得して設定
    /// </summary>
    private void SetColorReference(Transform transform)
    {
        // UI要素のクラスが派生先であるRectTransformかどうかで分ける (UI要素は MaskableGraphic の色を使う)
        if (transform as RectTransform)
        {
            // UI objects use their MaskableGraphic, such as an Image or Text. If none is found,
            // the delegates keep their earlier values.
            var graphic = transform.GetComponent<MaskableGraphic>();
            if (graphic != null)
            {
                // The lambdas capture the component found now, so a later component change needs
                // another SetGameObject call.
                SetColorReference(vec => 
                        { 
                            graphic.color = vec; 
                        }, 
                        () => 
                        { 
                            return graphic.color; 
                        }
                );
            }
        }
        else
        {
            // Other objects use a SpriteRenderer. It is not checked for null here, so a missing
            // renderer only shows up when a color is set or read.
            var sprite = transform.GetComponent<SpriteRenderer>();

            SetColorReference(vec =>
            {
                sprite.color = vec;
            },
            () =>
            {
                return sprite.color;
            }
            );
        }
    }

    /// <summary>
    /// Colorを設定
    /// </summary>
    /// <param name="value">Color</param>
    public void SetColor(Color value)
    {
        _funcSetColor(value);
    }

    /// <summary>
    /// Colorを取得
    /// </summary>
    public Color GetColor()
    {
        return _funcGetColor();
    }
}
