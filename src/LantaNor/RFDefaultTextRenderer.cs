using UnityEngine;
using UnityEngine.UI;

namespace LantaNor
{
	public class RFDefaultTextRenderer : MonoBehaviour
	{

		LayoutElement layoutElement;

		bool showMarker = true;

		int fsize = 15;

		public Font tf;

		public Text TextContent;

		public Image marker;

		bool isDirty = false;


		bool changeFont = false;



		string textToDisplay = null;

		void Awake()
		{
			Transform T;

			T = this.transform.Find("Image");
			if (T != null)
				this.marker = T.GetComponent<Image>();

			T = this.transform.Find("Text");
			if (T != null)
				this.TextContent = T.GetComponent<Text>();

			this.layoutElement = this.gameObject.GetComponent<LayoutElement>();
			if (this.layoutElement == null)
				Debug.Log("LAYOUT ELEMENT REQUIRED!!!");

			if (this.marker == null || this.TextContent == null)
				Debug.LogError("Marker or Text Content null!");
		}

		// Use this for initialization
		void Start()
		{

		}

		public void SetText(string inText, bool markerOnOff)
		{
			this.showMarker = markerOnOff;

			//Don't need to process escape numbers at beginning
			string outputText = inText;

			int start = inText.IndexOf('\u0001');
			if (start > -1)
			{
				int end = inText.IndexOf('\u0002');

				string fullsubstr = inText.Substring(start + 1, end - start - 1);
				string[] parsesections = fullsubstr.Split(':');

				//If this is a standalone control 
				if (start - 1 <= 0)
				{
					outputText = string.Empty;
				}
				else
				{
					outputText = inText.Substring(0, start - 1);
				}

				outputText += inText.Substring(end + 1);
				if (parsesections[0] == "F1")
				{
					changeFont = true;
					Debug.Log("Font Set. Size Set");

				}
			}

			this.textToDisplay = outputText;
			this.isDirty = true;

			this.TextContent.text = textToDisplay;
			// The height is set here at once so the layout can size this line before the next
			// Update.
			this.layoutElement.preferredHeight = this.TextContent.preferredHeight;

			this.marker.enabled = showMarker;

		}

		// Update is called once per frame
		void Update()
		{
			// The font change waits for the next frame, and fsize and tf are applied only after an
			// F1 block has been parsed.
			if (this.isDirty)
			{
				isDirty = false;

				if (changeFont)
				{
					TextContent.fontSize = fsize;
					TextContent.font = tf;
				}
			}

			// Re-syncs the height every frame because the Text's preferred height can change
			// later, for example after the font change above.
			if (this.layoutElement.preferredHeight != this.TextContent.preferredHeight)
			{
				this.layoutElement.preferredHeight = this.TextContent.preferredHeight;
				transform.localScale = Vector3.one;
			}

		}
	}
}
