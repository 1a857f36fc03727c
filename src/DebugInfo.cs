/*
 * Keeps a rolling log of the last 30 strings and shows them one per line in a UI Text. The first
 * instance to wake becomes the static Instance that callers append through.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugInfo : MonoBehaviour
{
    public static DebugInfo Instance;

    [SerializeField]
    private Text outputField;

    private List<string> outputs;

    private void Awake()
    {
        outputs = new List<string>();


        // Later instances still build their own list but do not replace Instance.
        if ( Instance == null )
        {
            Instance = this;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ClearLog()
    {
        outputs.Clear();
        outputField.text = string.Empty;
    }

    public void Append( string instr )
    {
        if ( outputs == null )
            return;

        outputs.Add( instr );

        // Adding a 31st line drops the oldest, so the list never holds more than 30.
        if ( outputs.Count > 30 )
        {
            outputs.RemoveAt( 0 );
        }

        var str = string.Empty;

        // The whole text is rebuilt on every Append.
        for ( int i = 0; i < outputs.Count; i++ )
        {
            str += outputs[i] + "\n";
        }

        outputField.text = str;
    }
}
