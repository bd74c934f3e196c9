/*
 * One labelled group in the upgrade dialog: a title, an explanation text, an array of
 * UpgradeParamInfo rows, an icon and an up-effect marker. Callers set each of these from outside
 * through write-only properties and SetExpl.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeParamGroup : MonoBehaviour {

    [SerializeField] private RectTransform _paramUpEffect;
    [SerializeField] private Text _label;
    [SerializeField] private Text _explanation;
    [SerializeField] private UpgradeParamInfo[] _paramInfos;
    [SerializeField] private Image _iconImage;

    //--------------------------------

    static private readonly Color COLOR_EXPL = new Color( 1.0f, 0.703125f, 0.0f );
    static private readonly Color COLOR_NO_DATA = new Color( 1.0f, 1.0f, 1.0f );

    //--------------------------------

    public string label {
        set { _label.text = value; }
    }

    public void SetExpl( string text ) {
        // Null shows the fixed no-data text in white. Any other text, even an empty string, is
        // shown in the explanation color.
        if ( text == null ) {
            _explanation.text = "なし";
            _explanation.color = COLOR_NO_DATA;
            return;
        }

        _explanation.text = text;
        _explanation.color = COLOR_EXPL;
    }

    public UpgradeParamInfo[] paramInfos {
        get { return _paramInfos; }
    }

    public bool paramUpEffect {
        set { _paramUpEffect.gameObject.SetActive(value); }
    }

    public Image iconImage { get { return _iconImage; } }
}
