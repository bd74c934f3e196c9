using UnityEngine;

/// <summary>
/// アニメ基底
/// </summary>
public abstract class AnimeBase
{
    /// <summary>
    /// オブジェクト
    /// <summary>
    private GameObject _gameObject;

    /// <summary>
    /// オブジェクト
    /// <summary>
    public GameObject gameObject {
        get{ return _gameObject; }
    }

    /// <summary>
    /// オブジェクトの指定
    /// <summary>
    public virtual void SetGameObject(GameObject obj){
        // These setters are virtual so subclasses can react; AnimeColorBase binds its color access
        // here.
        _gameObject = obj;
    }

    /// <summary>
    /// 継続時間
    /// <summary>
    private float _duration; 

    /// <summary>
    /// 継続時間
    /// <summary>
    public float duration {
        get{ return _duration; }
    }

    /// <summary>
    /// 継続時間の指定
    /// <summary>
    public virtual void SetDuration(float duration){
        // Only the duration is stored here; how it is used is up to each subclass.
        _duration = duration;
    }

    /// <summary>
    /// 開始
    /// </summary>
    public virtual void Start()
    {
    }

    /// <summary>
    /// 更新
    /// </summary>
    public virtual void Update(float time)
    {
    }

    /// <summary>
    /// 終了
    /// </summary>
    public virtual void End()
    {
    }
}
