/*
 * On start, shows a fully opaque canvas group and fades it to transparent over the set duration,
 * then deactivates it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.UI.Presentation
{
    public class MainMenuInitialFadeController : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _initialFader;
        [SerializeField] private float _fadeDuration;

        private void Start()
        {
            _initialFader.gameObject.SetActive(true);
            _initialFader.alpha = 1f;
            // Deactivating it once the fade completes takes the transparent overlay out of the
            // scene.
            _initialFader.DOFade(0f, _fadeDuration).Play().OnComplete(() => { _initialFader.gameObject.SetActive(false); });
        }
    }
}
