/*
 * Runs the level-won screen. Init stores the star, coin and extra-coin rewards and hides two scene
 * panels, and taps then drive a small state machine. The first tap during the opening snaps all
 * three animators to Idle; the next tap plays Exit and starts the reward tweens. The star reward
 * is submitted when the star lands and both coin rewards when the last coin lands. After a pause
 * it submits the mock score, hides itself and, unless scene change is disabled, loads the editor
 * or main scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers.exchangeManager;
using Match3;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

public class LevelSuccessPopup : BasePopup, IPointerClickHandler
{
    [Inject] ExchangeManager _exchangeManager;
    [Inject] MockScoreManager _mockScoreManager;
    [Inject] LoadingManager _loadingManager;
    [Inject] LevelManager _levelManager;
    public Text GoodJobText;
    public Text StarEarnedText;
    public Text CoinText;
    public Text GoldText;
    public Image HudBlocker;
    public Transform tweenAnimationRoot;
    public Transform starTransform;
    public Transform coinsTransform;
    public LevelSuccessStarAnimationComponent starAnimationComponent;
    public List<LevelSuccessCoinAnimationComponent> coinAnimationComponents;
    public Animator coinsAnimator;
    public Animator starAnimator;
    public float WaitAfterAnimationFinish = .5f;
    public float WaitBeforeTween = .15f;
    /// <summary>
    /// _started stops a second TapToContinue; _opening is true from Start until the first tap or an
    /// OpeningFinished call.
    /// </summary>
    bool _started;
    bool _opening;
    private bool disableSceneChange;

    public void Init(ExchangeData star, ExchangeData coin, ExchangeData extraCoin, bool disableSceneChange = false)
    {
        this.disableSceneChange = disableSceneChange;
        GameObject.Find("LeftPanel").SetActive(false);
        GameObject.Find("SettingsPanel").SetActive(false);

        _coin = coin;
        _extraCoin = extraCoin;
        _star = star;

        // Shows the combined payout, e.g. 20 coins plus 10 extra shows 30.
        GoldText.text = (coin.Value + extraCoin.Value).ToString();
    }

    void Start()
    {
        _opening = true;
        _levelManager.HideBoard();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_opening)
        {
            Animator.SetTrigger("Idle");
            coinsAnimator.SetTrigger("Idle");
            starAnimator.SetTrigger("Idle");
            _opening = false;
        }
        else if (!_started)
        {
            TapToContinue();
        }
    }

    public void OpeningFinished()
    {
        _opening = false;
    }

    private void TapToContinue()
    {
        Animator.SetTrigger("Exit");
        coinsAnimator.SetTrigger("Exit");
        starAnimator.SetTrigger("Exit");
        _started = true;
        // Makes the blocker catch pointer input while the rewards fly.
        HudBlocker.raycastTarget = true;
        StartCoroutine(WaitAndStartTweens());
    }

    IEnumerator WaitAndStartTweens()
    {
        yield return new WaitForSeconds(WaitBeforeTween);
        starTransform.SetParent(tweenAnimationRoot);
        coinsTransform.SetParent(tweenAnimationRoot);
        starAnimationComponent.StartTween(() => { _exchangeManager.SubmitExchange(_star, 100001); });
        coinAnimationComponents.Shuffle();
        // All coins but the last start 0.025 s apart with empty callbacks; the last coin is kept
        // out of the loop so its completion alone pays the coins and changes scene. At least one
        // coin component is needed, or the index below is -1.
        for (var i = 0; i < coinAnimationComponents.Count - 1; i++)
        {
            coinAnimationComponents[i].StartTween(() => { });
            yield return new WaitForSeconds(.025f);
        }

        coinAnimationComponents[coinAnimationComponents.Count - 1].StartTween(() =>
        {
            _exchangeManager.SubmitExchange(_coin, 100001);
            _exchangeManager.SubmitExchange(_extraCoin, 100001);
            
            StartCoroutine(WaitAndChangeScene());
        });
    }

    IEnumerator WaitAndChangeScene()
    {
        yield return new WaitForSeconds(WaitAfterAnimationFinish);
        _mockScoreManager.Submit();
        PopupManager.Hide<LevelSuccessPopup>();

        // Need to go different route if its editor scene
        if (!disableSceneChange)
        {
            if (_levelManager.IsEditorMode())
            {
                _levelManager.ClearAll();
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Match3EditorScene");
                yield break;
            }
            
            _loadingManager.Load("MainScene");
        }
    }

    /// <summary>
    /// Escape acts like a tap, so it skips the opening or continues.
    /// </summary>
    public override void OnEscapePressed()
    {
        OnPointerClick(null);
    }

    private ExchangeData _star;
    private ExchangeData _coin;
    private ExchangeData _extraCoin;
    

    public override void PlayHideAnimation(Action callback = null) { }
    public override void PlayShowAnimation(Action callback = null) { }
}
