// Stand-in for DOTween Pro's DOTweenAnimation / ABSAnimationComponent (plug-in not available): an inspector-set tween on a component.
// The prefab's settings are not in the code: a component built here has no animation type (the tween only runs its
// duration, then completes) unless a caller or the host sets animationType / endValueV3 / endValueFloat.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum DOTweenAnimationType { None, Move, LocalMove, Scale, Fade }

    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        [System.NonSerialized] public Tween tween;

        public abstract void DOPlay();
        public abstract void DOPlayForward();
        public abstract void DOPause();
        public abstract void DORestart(bool fromHere = false);
    }

    public class DOTweenAnimation : ABSAnimationComponent
    {
        public DOTweenAnimationType animationType = DOTweenAnimationType.None;
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public string id = "";
        public bool autoPlay = true;
        public bool autoKill = false;   // kept alive so the callers' DORestart / DOPlay can run it again
        public float endValueFloat;
        public Vector3 endValueV3;

        void Awake()
        {
            tween = null;
            CreateTween();
        }

        void OnDestroy()
        {
            if (tween != null) { tween.Kill(); tween = null; }
        }

        void CreateTween()
        {
            if (tween != null) tween.Kill();
            Tweener t;
            switch (animationType)
            {
                case DOTweenAnimationType.Move: t = transform.DOMove(endValueV3, duration); break;
                case DOTweenAnimationType.LocalMove: t = transform.DOLocalMove(endValueV3, duration); break;
                case DOTweenAnimationType.Scale: t = transform.DOScale(endValueV3, duration); break;
                case DOTweenAnimationType.Fade:
                    Image image = GetComponent<Image>();
                    t = image.DOFade(endValueFloat, duration);
                    break;
                default:
                    float none = 0f;
                    t = new TweenerCore<float>(this, () => none, v => none = v, 1f, duration, ShortcutExtensions.LerpF);
                    break;
            }
            t.delay = delay;
            t.ease = easeType;
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            t.autoKill = autoKill;
            if (!autoPlay) t.isPlaying = false;
            tween = t;
        }

        public override void DOPlay()
        {
            if (tween == null || tween.isKilled) CreateTween();
            tween.Play();
        }

        public override void DOPlayForward()
        {
            if (tween == null || tween.isKilled) CreateTween();
            tween.PlayForward();
        }

        public override void DOPause()
        {
            if (tween != null) tween.Pause();
        }

        // fromHere: the tween is built again from the current values (and the current end value).
        public override void DORestart(bool fromHere = false)
        {
            if (fromHere || tween == null || tween.isKilled) CreateTween();
            tween.Restart(true);
        }
    }
}
