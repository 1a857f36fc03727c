/*
 * Fades a CanvasGroup's alpha from StartAlpha to EndAlpha over FadeTime seconds, then disables
 * itself. Awake sets the starting alpha, Start and OnEnable reset the progress, and Update
 * advances it each frame, so re-enabling the component replays the fade.
 */
using UnityEngine;

namespace LantaNor
{
    [RequireComponent(typeof(CanvasGroup))]
    public class RFUICanvasGroupFadeIn : MonoBehaviour
    {
        [Tooltip("Initial Alpha for Canvas Group")]
        public float StartAlpha = 0f;
        [Tooltip("Final Alpha for Canvas Group")]
        public float EndAlpha = 1f;

        [Tooltip("Amount of time for fade")]
        public float FadeTime = 0.5f;

        private CanvasGroup canvasGroup;
        private float fadeRate;
        private float currFadeTime;

        void Awake()
        {
            canvasGroup = this.gameObject.GetComponent<CanvasGroup>();

            if (canvasGroup == null)
            {
                Debug.LogWarning("Canvas Group Required for this component to work");
                this.enabled = false;
            }
            else
            {
                this.canvasGroup.alpha = StartAlpha;
            }
        }

        void Start()
        {
            init();
        }

        void OnEnable()
        {
            init();
        }

        private void init()
        {
            // fadeRate is progress per second: FadeTime 0.5 gives 2, so currFadeTime reaches 1
            // after half a second, and at 0.25 s the default alpha is Lerp(0, 1, 0.5) = 0.5.
            fadeRate = 1 / FadeTime;
            currFadeTime = 0;
        }

        // Update is called once per frame
        void Update()
        {

            if (canvasGroup)
            {
                currFadeTime += Time.deltaTime * fadeRate;
                canvasGroup.alpha = Mathf.Lerp(StartAlpha, EndAlpha, currFadeTime);
                // Mathf.Lerp clamps its t, and this branch pins alpha at EndAlpha before the
                // component turns itself off.
                if (currFadeTime >= 1f)
                {
                    canvasGroup.alpha = EndAlpha;
                    this.enabled = false;
                }
            }
            else
            {
                Debug.LogWarning("Canvas Group Required for this component to work");
                this.enabled = false;
            }

        }
    }
}
