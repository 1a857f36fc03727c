using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the value it is given in its Text.
/// </summary>
public class RFLabelValueIndicator : MonoBehaviour
{
    [SerializeField]
    private Text ValueText;

    public void SetValue( string value )
    {
        ValueText.text = value;
    }

    public void SetValue( int value )
    {
        SetValue( value.ToString() );
    }
}
