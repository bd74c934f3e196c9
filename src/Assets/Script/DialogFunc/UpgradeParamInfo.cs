/*
 * One parameter row: a label, the current value and an optional add text showing the change. The
 * add text is coloured green for a gain and red for a loss, and is hidden when there is nothing to
 * add.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeParamInfo : MonoBehaviour {

    [SerializeField] private Text _label;
    [SerializeField] private Text _paramValue;
    [SerializeField] private Text _paramAddValue;

    //--------------------------------

    static private readonly Color COLOR_UP   = new Color( 0.2421875f, 1.0f, 0.0f );
    static private readonly Color COLOR_DOWN = new Color( 1.0f, 0.0f, 0.0f );


    //--------------------------------

    public string label {
        set { _label.text = value; }
    }

    public string paramValue {
        set { _paramValue.text = value; }
    }

    public void SetParamAddValue( string value ) {
        // The string overload always uses the up color; null or empty input hides the add text.
        if( value == null || value == string.Empty ) {
            _paramAddValue.gameObject.SetActive(false);
            return;
        }

        _paramAddValue.gameObject.SetActive( true );
        _paramAddValue.color = COLOR_UP;
        _paramAddValue.text = value;
    }

    public void SetParamAddValue( int value ) {
        if( value == 0 ) {
            _paramAddValue.gameObject.SetActive(false);
            return;
        }

        _paramAddValue.gameObject.SetActive( true );
        // For example, 3 shows "+3" in green and -2 shows "-2" in red, where ToString already
        // supplies the minus sign.
        if( value > 0 ) {
            _paramAddValue.color = COLOR_UP;
            _paramAddValue.text = "+" + value;
        } else {
            _paramAddValue.color = COLOR_DOWN;
            _paramAddValue.text = value.ToString();
        }
    }
}
