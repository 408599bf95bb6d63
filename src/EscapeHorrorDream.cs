/*
 * Drives one stage's scripted reactions to player taps and item use. StartAction branches on a
 * selection number and on whether an item value came with it. Taps 1–3 shake a box and briefly pop
 * a monster sprite, with isMonsterView letting only one such reveal run at a time. Tap 10 grants
 * the key, and using item value 1 on 3 unlocks the chest so later taps on 3 open it. Taps 4 and 5
 * play the success and failure endings. SetStageIndividual caches every component and sprite the
 * tween callbacks use, so it must run before any action.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EscapeHorrorDream : StageManager
{
    [SerializeField] GameObject CatShippoObj;

    [SerializeField] GameObject CatFaceObj;
    [SerializeField] GameObject GirlObj;
    Animator GirlAnimator;
    AnimatorStateInfo GirlAnimatorStateInfo;
    /// <summary>
    /// Values written to GirlAnimator's "type" integer parameter; the animator's own transitions
    /// pick the pose from it.
    /// </summary>
    const int GIRL_IDLE = 0;
    const int GIRL_GYAA = 1;
    const int GIRL_CAT_URESHINAKI = 2;

    [SerializeField] GameObject GirlSleepingObj;
    Animator GirlSleepingAnimator;
    const int GIRL_SLEEPING_IDLE = 0;
    const int GIRL_SLEEPING_HO = 1;

    [SerializeField] GameObject SoundGyaaObj;

    [SerializeField] GameObject Action1_DanBallObj;
    SpriteRenderer SpRendDanBall1;
    [SerializeField] GameObject Action2_DanBallObj;
    SpriteRenderer SpRendDanBall2;

    [SerializeField] GameObject Action3_TakarabakoObj;
    SpriteRenderer SpRendTakarabako;

    [SerializeField] GameObject Action4_CatSuccessZoneObj;
    [SerializeField] GameObject Action5_CatFailedZoneObj;
    [SerializeField] GameObject CatKigurumiObj;

    [SerializeField] GameObject Kemuri1Obj;
    SpriteRenderer SpRendKemuri1;
    [SerializeField] GameObject Kemuri2Obj;
    SpriteRenderer SpRendKemuri2;
    [SerializeField] GameObject TameikiObj;

    [SerializeField] GameObject KarakasaObj;
    SpriteRenderer SpRendKarakasa;
    [SerializeField] GameObject DokuroObj;
    SpriteRenderer SpRendDokuro;
    [SerializeField] GameObject Action10_YureiObj;
    const int YUREI_KEY = 0;
    const int YUREI_IDLE = 1;
    Animator YureiAnimator;
    BoxCollider2D YureiColl;

    [SerializeField] GameObject DreamBaseObj;
    [SerializeField] GameObject DreamFukidashiObj;

    SpriteRenderer SpRendYurei;

    Sprite SpDanBallClose;
    Sprite SpDanBallLittleOpen;
    Sprite SpDanBallOpen;
    Sprite SpTakarabakoClose;
    Sprite SpTakarabakoOpen;
    /// <summary>
    /// Resting x of CatShippoObj, captured once so each chest opening returns the tail to the same
    /// spot instead of drifting.
    /// </summary>
    float defCatShippoPosX;

    Tweener KarakasaTween;
    Tweener DokuroTween;

    Tweener YureiTween;

    /// <summary>
    /// True from a reveal tap until that reveal's scale tween finishes; taps 1, 2, 3 and 5 are
    /// ignored while it is set.
    /// </summary>
    bool isMonsterView;
    /// <summary>
    /// Set by tap 10 and never cleared; afterwards reveal 1 no longer turns the Yurei collider back
    /// on.
    /// </summary>
    bool isKeyGet;
    /// <summary>
    /// Set when item value 1 is used on selection 3; switches tap 3 from a plain shake to the full
    /// chest opening.
    /// </summary>
    bool isTakarabakoKeyOpen;


    [SerializeField] AudioClip DanballSound;
    [SerializeField] AudioClip MonsterSound;
    [SerializeField] AudioClip KeyOpenSound;
    [SerializeField] AudioClip NyaaSound;
    [SerializeField] AudioClip DevilSound;

    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Pauses and slowed time skip the frame; nothing follows the guard, so all behaviour is
        // event-driven through StartAction.
        if (isUpdateStop || Time.timeScale < 1)
        {
            return;
        }
    }

    protected override void SetStageIndividual()
    {
        stageWidth = StageManager.MOVE_STAGE_X;

        HintManager.SetHintContentButtonPos(3);

        base.SetStageIndividual();

        GirlAnimator = GirlObj.GetComponent<Animator>();
        GirlSleepingAnimator = GirlSleepingObj.GetComponent<Animator>();

        SpRendDanBall1 = Action1_DanBallObj.GetComponent<SpriteRenderer>();
        SpRendDanBall2 = Action2_DanBallObj.GetComponent<SpriteRenderer>();
        SpRendTakarabako = Action3_TakarabakoObj.GetComponent<SpriteRenderer>();
        SpRendKemuri1 = Kemuri1Obj.GetComponent<SpriteRenderer>();
        SpRendKemuri2 = Kemuri2Obj.GetComponent<SpriteRenderer>();
        SpRendKarakasa = KarakasaObj.GetComponent<SpriteRenderer>();
        SpRendDokuro = DokuroObj.GetComponent<SpriteRenderer>();
        SpRendYurei = Action10_YureiObj.GetComponent<SpriteRenderer>();

        YureiAnimator = Action10_YureiObj.GetComponent<Animator>();
        YureiColl = Action10_YureiObj.GetComponent<BoxCollider2D>();

        // The box sprites come from a shared "_General" folder, while the chest sprites come from
        // a folder named after stageName; Resources.Load yields null when a path is absent.
        SpDanBallClose = Resources.Load<Sprite>("Stage/_General/DanBallClose");
        SpDanBallLittleOpen = Resources.Load<Sprite>("Stage/_General/DanBallLittleOpen");
        SpDanBallOpen = Resources.Load<Sprite>("Stage/_General/DanBallOpen");
        SpTakarabakoClose = Resources.Load<Sprite>("Stage/" + stageName + "/Takarabako_Close");
        SpTakarabakoOpen = Resources.Load<Sprite>("Stage/" + stageName + "/Takarabako_Open");

        // Read after the base setup so the stored value is the position the scene starts with.
        defCatShippoPosX = CatShippoObj.transform.localPosition.x;
    }

    protected override void SetStageIndividualMissionAfter()
    {

    }

    /// <summary>
    /// Places two Kemuri sprites 0.5 left and right of the reference point and 1.4 above it, then
    /// drifts each 0.3 outward and 0.5 up over one second while fading in. For refX 2, refY -1,
    /// Kemuri1 starts at (1.5, 0.4) and ends near (1.2, 0.9).
    /// </summary>
    void ViewKemuri(float refX, float refY)
    {
        Kemuri1Obj.transform.localPosition = new Vector3(refX - 0.5f, refY + 1.4f, Kemuri1Obj.transform.localPosition.z);
        Kemuri2Obj.transform.localPosition = new Vector3(refX + 0.5f, refY + 1.4f, Kemuri1Obj.transform.localPosition.z);

        Kemuri1Obj.transform.DOLocalMove(new Vector3(Kemuri1Obj.transform.localPosition.x - 0.3f, Kemuri1Obj.transform.localPosition.y + 0.5f, Kemuri1Obj.transform.localPosition.z), 1.0f);
        Kemuri2Obj.transform.DOLocalMove(new Vector3(Kemuri2Obj.transform.localPosition.x + 0.3f, Kemuri2Obj.transform.localPosition.y + 0.5f, Kemuri2Obj.transform.localPosition.z), 1.0f);

        // Snapping alpha back to 0 after the fade-in makes the puff vanish at once and ensures the
        // next call fades in from transparent again.
        SpRendKemuri1.DOFade(1f, 1f).OnComplete(() => { SpRendKemuri1.color = new Color(1f,1f,1f,0f); });
        SpRendKemuri2.DOFade(1f, 1f).OnComplete(() => { SpRendKemuri2.color = new Color(1f, 1f, 1f, 0f); });
    }


    public override void StartAction(params int[] param)
    {
        int selectNumber = param[0];

        // itemVal stays null for a plain tap, so StartAction(1) runs a reveal while StartAction(3,
        // 2, 1) means item value 1 was used from slot 2 on selection 3.
        int? itemNum = null;
        int? itemVal = null;
        if (1 < param.Length)
        {
            itemNum = param[1];
            itemVal = param[2];
        }

        if (itemVal == null)
        {
            if (selectNumber == 1 && !isMonsterView)
            {
                isMonsterView = true;

                // A 0.5 s horizontal shake; the opening only begins once it ends, and the box then
                // opens in two steps half a second apart.
                Action1_DanBallObj.transform.DOPunchPosition(new Vector3(0.2f, 0f, 0f), 0.5f).OnComplete(()=>
                {
                    SpRendDanBall1.sprite = SpDanBallLittleOpen;

                    DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() =>
                    {
                        SpRendDanBall1.sprite = SpDanBallOpen;

                        ViewKemuri(Action1_DanBallObj.transform.localPosition.x, Action1_DanBallObj.transform.localPosition.y);
                        GirlAnimator.SetInteger("type", GIRL_GYAA);
                        SoundGyaaObj.SetActive(true);

                        if (!isKeyGet)
                        {
                            // The Yurei collider is on only from here until the scale tween ends,
                            // so it can be hit only while the Yurei is showing and before the key
                            // is taken.
                            YureiColl.enabled = true;
                        }
                        // Alpha is restored to 1 because the previous reveal faded it to 0; the
                        // scale reset to 0.6 gives the growth tween a start point.
                        SpRendYurei.color = new Color(1f, 1f, 1f, 1f);
                        Action10_YureiObj.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                        // The flag clears about 2.6 s after the tap (0.5 shake, 0.5 wait, 1.6
                        // grow), while the 0.4 s fade-out is still running.
                        YureiTween = Action10_YureiObj.transform.DOScale(new Vector3(1f, 1f, 1f), 1.6f).SetEase(Ease.OutExpo).OnComplete(() =>
                        {
                            SpRendYurei.DOFade(0f, 0.4f);

                            SpRendDanBall1.sprite = SpDanBallClose;
                            GirlAnimator.SetInteger("type", GIRL_IDLE);
                            SoundGyaaObj.SetActive(false);

                            YureiColl.enabled = false;

                            isMonsterView = false;
                        });

                        PlaySound.Play(MonsterSound);
                    });
                });

                // The box sound plays at tap time, the monster sound only when the box finally
                // opens.
                PlaySound.Play(DanballSound);
            }
            else if (selectNumber == 2 && !isMonsterView)
            {
                isMonsterView = true;
                // Same timing and reset pattern as selection 1, but with the Karakasa sprite and
                // no collider.
                Action2_DanBallObj.transform.DOPunchPosition(new Vector3(0.2f, 0f, 0f), 0.5f).OnComplete(() =>
                {
                    SpRendDanBall2.sprite = SpDanBallLittleOpen;
                    DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() =>
                    {
                        SpRendDanBall2.sprite = SpDanBallOpen;
                        ViewKemuri(Action2_DanBallObj.transform.localPosition.x, Action2_DanBallObj.transform.localPosition.y);
                        GirlAnimator.SetInteger("type", GIRL_GYAA);
                        SoundGyaaObj.SetActive(true);

                        SpRendKarakasa.color = new Color(1f, 1f, 1f, 1f);
                        KarakasaObj.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                        KarakasaTween = KarakasaObj.transform.DOScale(new Vector3(1f, 1f, 1f), 1.6f).SetEase(Ease.OutExpo).OnComplete(() =>
                        {
                            SpRendKarakasa.DOFade(0f, 0.4f);

                            SpRendDanBall2.sprite = SpDanBallClose;
                            GirlAnimator.SetInteger("type", GIRL_IDLE);
                            SoundGyaaObj.SetActive(false);

                            isMonsterView = false;
                        });

                        PlaySound.Play(MonsterSound);
                    });
                });
                PlaySound.Play(DanballSound);
            }
            else if (selectNumber == 3 && !isMonsterView)
            {
                // Without the key the chest only shakes; the flag still blocks other reveals for
                // that 0.5 s.
                if (isTakarabakoKeyOpen)
                {
                    isMonsterView = true;
                    Action3_TakarabakoObj.transform.DOPunchPosition(new Vector3(0.2f, 0f, 0f), 0.5f).OnComplete(() =>
                    {
                        DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() =>
                        {
                            SpRendTakarabako.sprite = SpTakarabakoOpen;
                            ViewKemuri(Action3_TakarabakoObj.transform.localPosition.x, Action3_TakarabakoObj.transform.localPosition.y);

                            GirlAnimator.SetInteger("type", GIRL_GYAA);
                            SoundGyaaObj.SetActive(true);

                            CatShippoObj.SetActive(true);
                            // The tail slides 0.3 out and back, 0.8 s each way, so the success
                            // zone is active for 1.6 s, the same length as the Dokuro growth.
                            CatShippoObj.transform.DOLocalMoveX(defCatShippoPosX + 0.3f, 0.8f)
                            .SetEase(Ease.InExpo)
                            .OnStart(() =>
                            {
                                Action4_CatSuccessZoneObj.SetActive(true);
                                
                            })
                            .OnComplete(() =>
                            {
                                CatShippoObj.transform.DOLocalMoveX(defCatShippoPosX, 0.8f)
                                .SetEase(Ease.InExpo)
                                .OnComplete(() =>
                                    {
                                        CatShippoObj.SetActive(false);
                                        Action4_CatSuccessZoneObj.SetActive(false);
                                    });


                            });

                            SpRendDokuro.color = new Color(1f, 1f, 1f, 1f);
                            DokuroObj.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                            DokuroTween = DokuroObj.transform.DOScale(new Vector3(1f, 1f, 1f), 1.6f).SetEase(Ease.OutExpo).OnComplete(() =>
                            {
                                SpRendDokuro.DOFade(0f, 0.4f);

                                SpRendTakarabako.sprite = SpTakarabakoClose;
                                GirlAnimator.SetInteger("type", GIRL_IDLE);
                                SoundGyaaObj.SetActive(false);

                                isMonsterView = false;
                            });

                            PlaySound.Play(MonsterSound);
                        });
                    });

                    PlaySound.Play(DanballSound);
                }
                else
                {
                    isMonsterView = true;
                    Action3_TakarabakoObj.transform.DOPunchPosition(new Vector3(0.2f, 0f, 0f), 0.5f).OnComplete(()=>
                    {
                        isMonsterView = false;
                    });
                }
            }
            else if (selectNumber == 4)
            {
                // Selection 4 has no isMonsterView check, so it can cut into a running reveal;
                // touch is disabled first so nothing else starts during the ending.
                UtilTouch.isEnabled = false;

                SoundGyaaObj.SetActive(false);

                // Kill(false) stops the reveal tweens without firing their OnComplete, so box
                // sprites and isMonsterView are left as they are.
                YureiTween.Kill(false);
                KarakasaTween.Kill(false);
                DokuroTween.Kill(false);

                Action10_YureiObj.SetActive(false);
                KarakasaObj.SetActive(false);
                DokuroObj.SetActive(false);

                CatShippoObj.SetActive(false);

                // The girl is moved to a fixed spot and switched to GIRL_CAT_URESHINAKI.
                GirlObj.transform.localPosition = new Vector3(2.52f, -1f, GirlObj.transform.localPosition.z);
                GirlAnimator.SetInteger("type", GIRL_CAT_URESHINAKI);

                // Both sequences start now, so their delays count from the tap: the scene hides
                // and DreamBaseObj rises 10 units at 1.8 s, and the sleeping girl changes at 3.6
                // s.
                DOTween.Sequence().AppendInterval(1.8f).AppendCallback(() =>
                {
                    GirlObj.SetActive(false);
                    CatFaceObj.SetActive(false);
                    StageContentObj.SetActive(false);
                    DreamFukidashiObj.SetActive(false);

                    DreamBaseObj.transform.DOLocalMoveY(DreamBaseObj.transform.localPosition.y + 10f, 1f);
                });

                DOTween.Sequence().AppendInterval(3.6f).AppendCallback(() =>
                {
                    GirlSleepingAnimator.SetInteger("type", GIRL_SLEEPING_HO);

                    DOTween.Sequence().AppendInterval(1f).AppendCallback(() =>
                    {
                        TameikiObj.SetActive(true);

                        // Tameiki appears at 4.6 s and slides 0.2 left over one second;
                        // DoSuccess(2) fires at about 5.6 s after the tap.
                        TameikiObj.transform.DOLocalMoveX(TameikiObj.transform.localPosition.x - 0.2f, 1f)
                        .OnComplete(() =>
                        {
                            TameikiObj.SetActive(false);
                            SuccessGameManager.DoSuccess(2);
                        });
                    });
                });

                PlaySound.Play(NyaaSound);
            }
            else if (selectNumber == 5 && !isMonsterView)
            {
                UtilTouch.isEnabled = false;

                // Unlike selection 4, the failure ending turns the scream sound on and keeps the
                // girl visible.
                SoundGyaaObj.SetActive(true);

                YureiTween.Kill(false);
                KarakasaTween.Kill(false);
                DokuroTween.Kill(false);

                Action10_YureiObj.SetActive(false);
                KarakasaObj.SetActive(false);
                DokuroObj.SetActive(false);

                CatFaceObj.SetActive(false);

                // GIRL_GYAA is the scream pose.
                GirlAnimator.SetInteger("type", GIRL_GYAA);
                CatKigurumiObj.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
                CatKigurumiObj.SetActive(true);
                // The Kigurumi grows from 0.1 to full size over 1.6 s, then a further 1.2 s delay
                // leads to DoFailed(1), about 2.8 s after the tap.
                CatKigurumiObj.transform.DOScale(new Vector3(1f, 1f, 1f), 1.6f).SetEase(Ease.OutExpo).OnComplete(() =>
                {
                    DOTween.Sequence().AppendInterval(1.2f).AppendCallback(() =>
                    {
                        FailedGameManager.DoFailed(1);
                    });
                });

                PlaySound.Play(DevilSound);
            }
            else if (selectNumber == 10)
            {
                // Both the flag and the collider switch-off are needed: the collider stops this
                // tap repeating now, and the flag stops reveal 1 from re-enabling it later.
                isKeyGet = true;

                YureiColl.enabled = false;

                YureiAnimator.SetInteger("type", YUREI_IDLE);

                // Item value 1 is the key. The item branch below opens the chest when it receives
                // item value 1.
                int keyItemVal = 1;
                ItemDialogManager.OpenDialog(keyItemVal);
                ItemsManager.SetItem(new int[] { keyItemVal });
                PlaySound.Play(GetItemSound);
            }
        }
        else if (selectNumber == 3)
        {
            // Only item value 1 reacts here; other values on selection 3, and items used on any
            // other selection, do nothing.
            if (itemVal == 1 && itemVal != null)
            {
                isTakarabakoKeyOpen = true;

                // The used item's slot object is looked up by name built from the slot number, for
                // example "HaveItem2" for slot 2.
                GameObject haveItemObj = ItemsObj.transform.Find("HaveItem" + itemNum).gameObject;

                // SlideLeftItem gets the object before Destroy; Unity removes it only at the end
                // of the frame, so it is still valid during that call.
                SlideLeftItem(haveItemObj);
                Destroy(haveItemObj);

                PlaySound.Play(KeyOpenSound);
            }
        }
    }


    protected override void SetActionInView(int ItemIndex, int ItemVal)
    {
        // Any view shown for a previous item is cleared before the new index is stored.
        HideActionInView();
        selectedViewItemIndex = ItemIndex;
    }
}
