/*
 * Drives one target of the boss quick-time event: a UI button that is either good or bad, shown
 * with the matching tint and image set. In Start its cooldown length comes from the current boss's
 * target lifetime and its size is rolled between the boss's min and max. LateUpdate fills the
 * cooldown and redraws a progress image whose fill shrinks. Click resolves bad targets with Miss
 * and good ones with win; a cooldown that becomes ready also calls Miss, and both endings lock the
 * button, stop raycasts and tell BossQuickTimeEvent the target closed.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;
using Framework.Audio;
using UnityEngine.EventSystems;
using System;

namespace IXSARIA
{
    public class QuickTimeEventButton : Button, IPointerDownHandler
    {
        public Cooldown Cooldown;
        public  Image image;
        public Animator Animator;
        public Gradient ColorProgressBar;

        public bool isFtue;
        public Image[] imagesToColor;
        public bool isBad;
        public Color ColorGoodTarget;
        public Color ColorBadTarget;

        bool IsVisible = false;
        bool isFinished = false;
        CanvasScaler canvasS;

        /// <summary>
        /// Rolled once in Start; UpdateVisual multiplies it by screen width, so the target scales
        /// with resolution.
        /// </summary>
        float randomSize;

        public Image[] imagesGoodTargets;
        public Image imageBadTargets;

        public CanvasGroup CanvasGroup;

        public Action OnMouseDown;

        /// <summary>
        /// Only forwards to OnMouseDown; it does not call Click, so the subscriber decides what a
        /// press means.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            Debug.Log(gameObject.name + " Was Clicked.");
            if (OnMouseDown != null)
                OnMouseDown();
        }

        public  void Click()
        {
            if (isBad)
                Miss();
            else
                win();

            // Sent after Miss or win, so BossQuickTimeEvent has already heard TargetClosed when it
            // learns which kind was pressed.
            BossQuickTimeEvent.Instance.ButtonPressed(isBad);
        }

        public  void TintForType()
        {
            for (int i = 0; i < imagesToColor.Length; i++)
            {
                Image img = imagesToColor[i];
                img.color = isBad ? ColorBadTarget : ColorGoodTarget;
            }
        }

        public  void SetColor(Color color)
        {
            for (int i = 0; i < imagesToColor.Length; i++)
            {
                Image img = imagesToColor[i];
                img.color = color;
            }
        }

        public  void SetActiveForType()
        {
            for (int i = 0; i < imagesGoodTargets.Length; i++)
            {
                Image img = imagesGoodTargets[i];
                img.gameObject.SetActive(!isBad);
            }

            imageBadTargets.gameObject.SetActive(isBad);
        }


        /// <summary>
        /// UpdateVisual does nothing while image is null, so the target only scales and fills once
        /// the lookup below has found it.
        /// </summary>
        protected override void Start()
        {
            SetColor(isBad ? ColorBadTarget : ColorGoodTarget);
            SetActiveForType();
            base.Start();
            // Requires Boss.CurrentBoss to be set before this target starts.
            Cooldown.maxValue = Boss.CurrentBoss.TargetLifeTime;

            // Expects the first child to hold a child named UI_HUD_BossFight_Progress with an
            // Image; if it is missing this line throws.
            image = transform.GetChild(0).FindChild("UI_HUD_BossFight_Progress").GetComponent<Image>();

            AudioManager.Play(AudioTag.SFX_BOSSFIGHT_TARGET_APPEAR);

            canvasS = BossQuickTimeEvent.Instance.thisAnimator.gameObject.GetComponent<CanvasScaler>();

            // When the cooldown reports ready, the target counts as missed.
            Cooldown.OnReady += Miss;
            randomSize = UnityEngine.Random.Range(Boss.CurrentBoss.TargetMinSize, Boss.CurrentBoss.TargetMaxSize);
        }

        void Awake()
        {
            // Awake runs before Start, so Animator is taken from the first child before Miss or
            // win can play a clip.
            Animator = transform.GetChild(0).GetComponent<Animator>();
        }

        void Miss()
        {
            interactable = false;
            isFinished = true;
            // With isFinished set, LateUpdate stops filling the cooldown after this call.
            Cooldown.Use();
            Animator.Play("Target_Out");
            SetColor(Color.grey);
            CanvasGroup.blocksRaycasts = false;
            BossQuickTimeEvent.Instance.TargetClosed();
            AudioManager.Play(AudioTag.SFX_BOSSFIGHT_TARGET_MISSED);
        }

        public void win()
        {
            interactable = false;
            isFinished = true;
            Cooldown.Use();
            Animator.Play("TargetHit");
            CanvasGroup.blocksRaycasts = false;
            BossQuickTimeEvent.Instance.TargetClosed();
            AudioManager.Play(AudioTag.SFX_BOSSFIGHT_TARGET_HIT);
        }

        void LateUpdate()
        {
            // FTUE targets never fill their cooldown and skip UpdateVisual, so they keep their
            // prefab scale and fill.
            if (isFtue)
            {
                return;
            }

            // Dividing by timeScale keeps the lifetime in real seconds while the game is slowed; a
            // timeScale of 0 holds the target where it is.
            if (!isFinished && UnityEngine.Time.timeScale > 0f)
                Cooldown.Fill(UnityEngine.Time.deltaTime * (1f/ UnityEngine.Time.timeScale));
            // Runs after the target has finished too, so scale and progress keep being redrawn.
            UpdateVisual();
        }

        void UpdateVisual()
        {
            if (image == null)
                return;

            // Example: randomSize 1.2 on a 1080-pixel-wide screen gives a uniform scale of 1.2 ×
            // 1080 × 0.002 ≈ 2.59.
            transform.localScale = Vector3.one * randomSize * Screen.width * 0.002f;

            // Fill goes from 1 down to 0 as the cooldown fills, and the gradient is sampled at the
            // same readiness fraction, so colour and fill move together.
            image.fillAmount = 1 - Cooldown.PercentReady;
            image.color = ColorProgressBar.Evaluate(Cooldown.PercentReady);
        }

    }
}
