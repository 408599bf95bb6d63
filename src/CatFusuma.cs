/*
 * Runs one puzzle stage on top of StageManager, where every touch or item use arrives in
 * StartAction as an action number, optionally followed by an item slot index and an item value.
 * Plain touches slide the two fusuma panels, open and close three chest drawers, push the chest,
 * climb for the monkey doll, take the gum ball, or catch the cat when its animator is in a
 * matching state. Using item 1 on a panel starts the girl's ball animation, and Update then
 * follows its normalized time to throw the ball, punch a hole, bring in the mother and at last
 * call the failure path. Using item 2 on an open panel shows a monkey and walks the cat toward it.
 * Shared flags such as isSlideButtonEnabled, the two panel-position flags, isLeftCrash and
 * isUpdateStop keep the tweens, coroutines and per-frame checks in step.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CatFusuma : StageManager
{
    [SerializeField] private GameObject CatObj;
    [SerializeField] private GameObject GirlObj;

    /// <summary>
    /// The numbers in these names match the action numbers StartAction dispatches on. For example,
    /// action 3 hides Action3_ChestTopCloseObj and shows Action6_ChestTopOpenObj.
    /// </summary>
    [SerializeField] private GameObject Action1_FusumaLeftObj;
    [SerializeField] private GameObject Action2_FusumaRightObj;
    [SerializeField] private GameObject Action3_ChestTopCloseObj;
    [SerializeField] private GameObject Action4_ChestCenterCloseObj;
    [SerializeField] private GameObject Action5_ChestBottomCloseObj;
    [SerializeField] private GameObject Action6_ChestTopOpenObj;
    [SerializeField] private GameObject Action7_ChestCenterOpenObj;
    [SerializeField] private GameObject Action8_ChestBottomOpenObj;
    [SerializeField] private GameObject Action9_ChestCenterOpenGumBallObj;
    [SerializeField] private GameObject Action10_GumBallObj;
    [SerializeField] private GameObject Action11_FusumaLeftHoleObj;
    [SerializeField] private GameObject Action12_FusumaRightHoleObj;
    [SerializeField] private GameObject Action13_FusumaLeftOpenObj;
    [SerializeField] private GameObject Action14_FusumaRightOpenObj;
    [SerializeField] private GameObject Action15_FusumaLeftMonkey_Obj;
    [SerializeField] private GameObject Action16_FusumaRightMonkey_Obj;

    [SerializeField] private GameObject MotherObj;
    [SerializeField] private GameObject SlowBallObj;
    [SerializeField] private GameObject SoundZubonObj;

    [SerializeField] private GameObject Action20_MonkeyDoll_Obj;
    private BoxCollider2D MonkeyDollColl;

    [SerializeField] private GameObject Action30_ChestPushArea_Obj;
    [SerializeField] private GameObject ChestObj;

    /// <summary>
    /// True while a panel sits at its own starting spot. ChangeFusuma flips the flag as soon as the
    /// slide starts, and CatMove reads the pair to decide where the cat runs.
    /// </summary>
    private bool isLeftFusumaDefPos = true;
    private bool isRightFusumaDefPos = true;

    /// <summary>
    /// Serves as both the panel tween duration and the wait in COslideButtonSetEnabled, so the
    /// colliders come back exactly when a slide that moves no cat has finished.
    /// </summary>
    private float fusumaSpeed = 0.2f;
    private float catSpeed = 0.6f;

    private Animator CatAnimator;
    private AnimatorStateInfo CatAnimatorStateInfo;
    private Animator GirlAnimator;
    private AnimatorStateInfo GirlAnimatorStateInfo;

    /// <summary>
    /// These colliders are switched off during slides and cat runs to block taps. The two open-side
    /// colliders are enabled only on the side the cat ran to.
    /// </summary>
    private BoxCollider2D Action1_FusumaLeftColl;
    private BoxCollider2D Action2_FusumaRightColl;
    private BoxCollider2D Action13_FusumaLeftOpenColl;
    private BoxCollider2D Action14_FusumaRightOpenColl;

    private SpriteRenderer SpRendFusumaLeftHole;
    private SpriteRenderer SpRendFusumaRightHole;

    /// <summary>
    /// Loaded from Resources in SetStageIndividual. Update swaps one of them into the crashed hole
    /// once the mother's tween completes.
    /// </summary>
    private Sprite SpFusumaLeftHoleCat;
    private Sprite SpFusumaRightHoleCat;

    /// <summary>
    /// Captured from the scene layout before any tween runs. Each panel toggles between these two
    /// spots, and the cat runs to their x.
    /// </summary>
    private Vector3 defFusumaLeftPos;
    private Vector3 defFusumaRightPos;

    /// <summary>
    /// Set only by action 10. ChangeChestCenter reads it to show the empty drawer instead of the
    /// drawer with the ball.
    /// </summary>
    private bool isGumBallGet;

    /// <summary>
    /// isLeftCrash is set to true only by item action 1; action 2 leaves it alone. It picks which
    /// panel gets the ball, the hole and the cat sprite. isSlowBall makes the ball launch happen
    /// once.
    /// </summary>
    private bool isLeftCrash;
    private bool isSlowBall;

    /// <summary>
    /// Recorded at setup. COballSlow puts the girl back here before the throw animation starts.
    /// </summary>
    private Vector3 girlDefPos;

    /// <summary>
    /// Fixed local positions the girl snaps to at the start of the push (action 30) and at the
    /// start and end of the climb (action 20).
    /// </summary>
    private Vector3 girlPushPos = new Vector3(10.2f, -1.7f, 0f);
    private Vector3 girlJumpStartPos = new Vector3(8.27f, -1.21f, 0f);
    private Vector3 girlJumpFinishPos = new Vector3(6.94f, 1.81f, 0f);

    /// <summary>
    /// Added to both the girl and the chest in action 30, so they move together. The girl goes from
    /// (10.2, -1.7) to (8.65, -1.3) over 2 seconds.
    /// </summary>
    private float pushMoveX = -1.55f;
    private float pushMoveY = 0.4f;



    [SerializeField] private AudioClip FusumaSlideSound;
    [SerializeField] private AudioClip PushChestSound;
    [SerializeField] private AudioClip ChestOpenSound;
    [SerializeField] private AudioClip ChestCloseSound;
    [SerializeField] private AudioClip MonkeyShanShanSound;
    [SerializeField] private AudioClip ZubonSound;
    [SerializeField] private AudioClip NyaaSound;
    [SerializeField] private AudioClip GirlJumpSound;

    protected override void Awake()
    {
        base.Awake();
    }

    // Update is called once per frame
    void Update()
    {

        // Skips all per-frame checks once isUpdateStop is set on success or failure, or while
        // timeScale is below 1.
        if (isUpdateStop || Time.timeScale < 1)
            return;

        // Layer 0 is read each frame. The else-if below means nothing happens between 0.5 and 0.6,
        // and the frame that launches the ball skips the hole step.
        GirlAnimatorStateInfo = GirlAnimator.GetCurrentAnimatorStateInfo(0);
        if (GirlAnimatorStateInfo.IsName("Girl@BallSlowBack"))
        {
            // At half of the first playthrough the ball is shown once. It tweens for 0.2 s to the
            // chosen panel's current x at its hole's y, then hides.
            if (GirlAnimatorStateInfo.normalizedTime >= 0.5f && !isSlowBall)
            {
                isSlowBall = true;
                SlowBallObj.SetActive(true);
                if (isLeftCrash)
                {
                    SlowBallObj.transform.DOLocalMove(new Vector3(Action1_FusumaLeftObj.transform.localPosition.x, Action11_FusumaLeftHoleObj.transform.localPosition.y, SlowBallObj.transform.localPosition.z), 0.2f).OnComplete(
                      () =>
                      {
                          SlowBallObj.SetActive(false);
                      });

                }
                else
                {
                    SlowBallObj.transform.DOLocalMove(new Vector3(Action2_FusumaRightObj.transform.localPosition.x, Action12_FusumaRightHoleObj.transform.localPosition.y, SlowBallObj.transform.localPosition.z), 0.2f).OnComplete(
                      () =>
                      {
                          SlowBallObj.SetActive(false);
                      });
                }
            }
            else
            if (GirlAnimatorStateInfo.normalizedTime >= 0.6f)
            {
                // From 0.6 onward the hole is placed at the panel's current x. The activeSelf
                // check makes the placement, the punch and the sound happen once.
                if (isLeftCrash)
                {
                    if (!Action11_FusumaLeftHoleObj.activeSelf)
                    {
                        Action11_FusumaLeftHoleObj.transform.localPosition = new Vector3(Action1_FusumaLeftObj.transform.localPosition.x, Action11_FusumaLeftHoleObj.transform.localPosition.y, Action11_FusumaLeftHoleObj.transform.localPosition.z);
                        Action11_FusumaLeftHoleObj.SetActive(true);
                        SoundZubonObj.SetActive(true);
                        // Punches the scale by (1, 2, 0) over 0.6 s with vibrato 10, then hides
                        // the object again.
                        SoundZubonObj.transform.DOPunchScale(new Vector3(1f, 2f), 0.6f, 10).OnComplete(
                          () =>
                          {
                              SoundZubonObj.SetActive(false);
                          });

                        PlaySound.Play(ZubonSound);
                    }


                }
                else
                {
                    if (!Action12_FusumaRightHoleObj.activeSelf)
                    {
                        Action12_FusumaRightHoleObj.transform.localPosition = new Vector3(Action2_FusumaRightObj.transform.localPosition.x, Action12_FusumaRightHoleObj.transform.localPosition.y, Action12_FusumaRightHoleObj.transform.localPosition.z);
                        Action12_FusumaRightHoleObj.SetActive(true);
                        SoundZubonObj.SetActive(true);
                        SoundZubonObj.transform.DOPunchScale(new Vector3(1f, 2f), 0.6f, 10).OnComplete(
                          () =>
                          {
                              SoundZubonObj.SetActive(false);
                          });
                        PlaySound.Play(ZubonSound);
                    }

                }

                // At 1.0 the first playthrough is complete. isGaan is set on every such frame, but
                // the mother is shown and tweened only once thanks to the activeSelf guard.
                if (GirlAnimatorStateInfo.normalizedTime >= 1.0f)
                {
                    GirlAnimator.SetBool("isGaan", true);
                    if (!MotherObj.activeSelf)
                    {
                        MotherObj.SetActive(true);

                        // Slides the mother to local x 0.2 in 0.5 s. Only after she arrives does
                        // the hole on the crashed side change to the cat sprite.
                        MotherObj.transform.DOLocalMoveX(0.2f, 0.5f).OnComplete(
                          () =>
                          {

                              if (isLeftCrash)
                              {
                                  SpRendFusumaLeftHole.sprite = SpFusumaLeftHoleCat;
                              }
                              else
                              {
                                  SpRendFusumaRightHole.sprite = SpFusumaRightHoleCat;
                              }
                          });


                    }

                }
            }



        }

        if (GirlAnimatorStateInfo.IsName("Girl@GaanBack"))
        {
            // A normalized time of 15 means fifteen lengths of this state's clip. Setting
            // isUpdateStop first stops the early return from reaching DoFailed(1) again on later
            // frames.
            if (GirlAnimatorStateInfo.normalizedTime >= 15f)
            {
                isUpdateStop = true;
                FailedGameManager.DoFailed(1);
            }
        }
    }

    protected override void SetStageIndividual()
    {
        // stageWidth and the hint button position are assigned before base.SetStageIndividual
        // runs. The component lookups and recorded positions come after it.
        stageWidth = 14.4f; // レイヤーの長さをここで調整　背景がはみ出るとき、背景がへたってるとき  14.4fがデフォの長さ
        HintManager.SetHintContentButtonPos(2);
        base.SetStageIndividual(); 

        CatAnimator = CatObj.GetComponent<Animator>();
        GirlAnimator = GirlObj.GetComponent<Animator>();

        Action1_FusumaLeftColl = Action1_FusumaLeftObj.GetComponent<BoxCollider2D>();
        Action2_FusumaRightColl = Action2_FusumaRightObj.GetComponent<BoxCollider2D>();
        Action13_FusumaLeftOpenColl = Action13_FusumaLeftOpenObj.GetComponent<BoxCollider2D>();
        Action14_FusumaRightOpenColl = Action14_FusumaRightOpenObj.GetComponent<BoxCollider2D>();

        MonkeyDollColl = Action20_MonkeyDoll_Obj.GetComponent<BoxCollider2D>();


        girlDefPos = GirlObj.transform.localPosition;


        defFusumaLeftPos = Action1_FusumaLeftObj.transform.localPosition;
        defFusumaRightPos = Action2_FusumaRightObj.transform.localPosition;

        SpRendFusumaLeftHole = Action11_FusumaLeftHoleObj.GetComponent<SpriteRenderer>();
        SpRendFusumaRightHole = Action12_FusumaRightHoleObj.GetComponent<SpriteRenderer>();

        // Both paths are built from stageName, so each must exist under
        // Resources/Stage/<stageName>.
        SpFusumaLeftHoleCat = Resources.Load<Sprite>("Stage/" + stageName + "/FusumaHoleLeftCat");
        SpFusumaRightHoleCat = Resources.Load<Sprite>("Stage/" + stageName + "/FusumaHoleRightCat");
    }

    /// <summary>
    /// Nothing is needed after the mission set-up for this stage.
    /// </summary>
    protected override void SetStageIndividualMissionAfter()
    {
    }

   

    /// <summary>
    /// Used when no cat run happens, meaning both panels are home or both have moved. After the
    /// slide time it restores both panel colliders, turns off both open-side colliders and allows
    /// sliding again.
    /// </summary>
    IEnumerator COslideButtonSetEnabled()
    {
        yield return new WaitForSeconds(fusumaSpeed);
        Action1_FusumaLeftColl.enabled = true;
        Action2_FusumaRightColl.enabled = true;
        Action13_FusumaLeftOpenColl.enabled = false;
        Action14_FusumaRightOpenColl.enabled = false;
        isSlideButtonEnabled = true;
    }

    /// <summary>
    /// Must be called after a panel flag has flipped. If only the right panel moved, both panels
    /// sit at the left spot and the cat runs to the left default x. If only the left panel moved,
    /// the cat runs to the right default x. Either way, completing the run re-enables the panel
    /// colliders plus the open-side collider on the other side.
    /// </summary>
    private void CatMove()
    {
        if (isLeftFusumaDefPos && !isRightFusumaDefPos)
        {
            CatAnimator.SetBool("isRunToLeft", true);

            CatObj.transform.DOLocalMove(new Vector3(defFusumaLeftPos.x, CatObj.transform.localPosition.y, defFusumaLeftPos.z), catSpeed).OnComplete(
              () =>
              {
                  CatAnimator.SetBool("isRunToLeft", false);
                  Action1_FusumaLeftColl.enabled = true;
                  Action2_FusumaRightColl.enabled = true;
                  Action14_FusumaRightOpenColl.enabled = true;
                  isSlideButtonEnabled = true;
              });
        }
        else if (isRightFusumaDefPos && !isLeftFusumaDefPos)
        {
            CatAnimator.SetBool("isRunToRight", true);
            CatObj.transform.DOLocalMove(new Vector3(defFusumaRightPos.x, CatObj.transform.localPosition.y, defFusumaRightPos.z), catSpeed).OnComplete(
              () =>
              {
                  CatAnimator.SetBool("isRunToRight", false);
                  Action1_FusumaLeftColl.enabled = true;
                  Action2_FusumaRightColl.enabled = true;
                  Action13_FusumaLeftOpenColl.enabled = true;
                  isSlideButtonEnabled = true;
              });
        }
        else
        {
            StartCoroutine(COslideButtonSetEnabled());
        }
    }

    private void ChangeFusuma(bool isLeft)
    {

        // isSlideButtonEnabled is restored only by CatMove's completion callbacks or
        // COslideButtonSetEnabled, so taps during a slide or a cat run are ignored.
        if (!isSlideButtonEnabled)
            return;

        isSlideButtonEnabled = false;

        Action1_FusumaLeftColl.enabled = false;
        Action2_FusumaRightColl.enabled = false;

        // This is a Vector2, so z is dropped from the default position and taken from the panel's
        // current z instead.
        Vector2 resultFusumaPos;
        if (isLeft)
        {
            // A home panel slides to the other panel's home spot and comes back on the next tap.
            // Sliding both swaps their places.
            if (isLeftFusumaDefPos)
            {
                resultFusumaPos = defFusumaRightPos;
            }
            else
            {
                resultFusumaPos = defFusumaLeftPos;
            }


            Action1_FusumaLeftObj.transform.DOLocalMove(new Vector3(resultFusumaPos.x, resultFusumaPos.y, Action1_FusumaLeftObj.transform.localPosition.z), fusumaSpeed).OnComplete(
              () =>
              {

              });

            // The flag flips before the tween ends, so CatMove sees the new layout at once.
            isLeftFusumaDefPos = !isLeftFusumaDefPos;
            CatMove();

        }
        else
        {
            if (isRightFusumaDefPos)
            {
                resultFusumaPos = defFusumaLeftPos;
            }
            else
            {
                resultFusumaPos = defFusumaRightPos;
            }


            Action2_FusumaRightObj.transform.DOLocalMove(new Vector3(resultFusumaPos.x, resultFusumaPos.y, Action2_FusumaRightObj.transform.localPosition.z), fusumaSpeed).OnComplete(
              () =>

              {

              });


            isRightFusumaDefPos = !isRightFusumaDefPos;
            CatMove();
        }
    }

    /// <summary>
    /// Opening the top drawer hides the gum ball. Closing it shows the ball again only if the
    /// centre drawer is open with the ball still inside.
    /// </summary>
    private void ChangeChestTop(bool isOpen)
    {
        if (isOpen)
        {
            Action3_ChestTopCloseObj.SetActive(false);
            Action6_ChestTopOpenObj.SetActive(true);
            Action10_GumBallObj.SetActive(false);
        }
        else
        {
            Action3_ChestTopCloseObj.SetActive(true);
            Action6_ChestTopOpenObj.SetActive(false);
            if (Action9_ChestCenterOpenGumBallObj.activeSelf)
            {
                Action10_GumBallObj.SetActive(true);
            }
        }
    }
    private void ChangeChestCenter(bool isOpen)
    {
        if (isOpen)
        {
            Action4_ChestCenterCloseObj.SetActive(false);

            // After the gum ball has been taken, opening the centre drawer shows the empty drawer.
            // Before that, it shows the drawer with the ball and the ball you can pick up.
            // The open top drawer covers the ball, so it stays hidden until the top is closed.
            if(isGumBallGet)
            {
                Action7_ChestCenterOpenObj.SetActive(true);
                Action9_ChestCenterOpenGumBallObj.SetActive(false);
                Action10_GumBallObj.SetActive(false);
            }
            else
            {
                Action7_ChestCenterOpenObj.SetActive(false);
                Action9_ChestCenterOpenGumBallObj.SetActive(true);
                Action10_GumBallObj.SetActive(!Action6_ChestTopOpenObj.activeSelf);
            }
        }
        else
        {
            // Closing the centre drawer hides both open variants and the ball, whatever
            // isGumBallGet says.
            Action4_ChestCenterCloseObj.SetActive(true);
            Action7_ChestCenterOpenObj.SetActive(false);
            Action9_ChestCenterOpenGumBallObj.SetActive(false);
            Action10_GumBallObj.SetActive(false);
        }
    }

    private void ChangeChestBottom(bool isOpen)
    {
        if (isOpen)
        {
            Action5_ChestBottomCloseObj.SetActive(false);
            Action8_ChestBottomOpenObj.SetActive(true);
           
        }
        else
        {
            Action5_ChestBottomCloseObj.SetActive(true);
            Action8_ChestBottomOpenObj.SetActive(false);
        }
    }


    public override void StartAction(params int[] param)
    {
        // param[0] is the action. When more than one element is passed, param[1] is the item slot
        // and param[2] the item value, so item calls carry three elements.
        int action = param[0];
        int? itemIndex = null;
        int? itemVal = null;
        if (1 < param.Length)
        {
            itemIndex = param[1];
            itemVal = param[2];
        }

        // A null itemVal selects the plain-touch branch; otherwise the item branch further down
        // runs.
        if(itemVal == null)
        {


            if (action == 1)
            {
                ChangeFusuma(true);
                PlaySound.Play(FusumaSlideSound);
            }
            else
              if (action == 2)
            {
                ChangeFusuma(false);
                PlaySound.Play(FusumaSlideSound);
            }else
            if (action == 3)
            {
                ChangeChestTop(true);
                PlaySound.Play(ChestOpenSound);
            }else
            if (action == 4)
            {
                ChangeChestCenter(true);
                PlaySound.Play(ChestOpenSound);
            }else
            if (action == 5)
            {
                ChangeChestBottom(true);
                PlaySound.Play(ChestOpenSound);
            }else
            if (action == 6)
            {
                ChangeChestTop(false);
                PlaySound.Play(ChestCloseSound);
            }else
            if (action == 7 || action == 9)
            {
                ChangeChestCenter(false);
                PlaySound.Play(ChestCloseSound);
            }else
            if (action == 8)
            {
                ChangeChestBottom(false);
                PlaySound.Play(ChestCloseSound);
            }else
            if (action == 30)
            {
                
                // Touch stays off until the push tween ends. Hiding the push area keeps this
                // action from starting again.
                UtilTouch.isEnabled = false;

                Action30_ChestPushArea_Obj.SetActive(false);

                GirlObj.transform.localPosition = girlPushPos;
                GirlAnimator.SetBool("isPush", true);
                GirlObj.transform.DOLocalMove(new Vector3(GirlObj.transform.localPosition.x + pushMoveX, GirlObj.transform.localPosition.y + pushMoveY, GirlObj.transform.localPosition.z), 2.0f).OnComplete(
                  () =>
                  {
                      GirlAnimator.SetBool("isPush", false);
                      // Enabling the doll collider at the end of the push is what makes the doll
                      // touchable, which leads to action 20.
                      MonkeyDollColl.enabled = true;

                      UtilTouch.isEnabled = true;
                  });

                ChestObj.transform.DOLocalMove(new Vector3(ChestObj.transform.localPosition.x + pushMoveX, ChestObj.transform.localPosition.y + pushMoveY, ChestObj.transform.localPosition.z), 2.0f).OnComplete(
                  () =>
                  {
                  });

                PlaySound.Play(PushChestSound);
            }else
            if (action == 20)
            {
                UtilTouch.isEnabled = false;
                MonkeyDollColl.enabled = false;


                GirlObj.transform.localPosition = girlJumpStartPos;
                GirlAnimator.SetBool("isJump", true);

                // The nested sequences run at 0.6 s (landing, facing flipped by scale x -1), 1.6 s
                // (facing restored, grab) and 2.6 s (doll hidden, item 2 given).
                DOTween.Sequence().AppendInterval(0.6f).AppendCallback(() => 
                {
                    GirlObj.transform.localPosition = girlJumpFinishPos;
                    GirlAnimator.SetBool("isJump", false);
                    GirlObj.transform.localScale = new Vector3(-1f, 1f, 1f);
                    DOTween.Sequence().AppendInterval(1.0f).AppendCallback(() =>
                    {
                        GirlObj.transform.localScale = new Vector3(1f, 1f, 1f);
                        GirlAnimator.SetBool("isGetMonkey", true);
                        DOTween.Sequence().AppendInterval(1.0f).AppendCallback(() =>
                        {
                            GirlAnimator.SetBool("isGetMonkey", false);
                            Action20_MonkeyDoll_Obj.SetActive(false);
                            int itemNum = 2;
                            ItemDialogManager.OpenDialog(itemNum);
                            ItemsManager.SetItem(new int[] { itemNum });
                            PlaySound.Play(GetItemSound);
                        });
                    });

                });


                PlaySound.Play(GirlJumpSound);
            }
            else
            if (action == 10)
            {
                // The flag is set before ChangeChestCenter, so the redraw shows the empty drawer
                // and hides the ball. Item 1 is then added.
                isGumBallGet = true;
                ChangeChestCenter(true);
                int itemNum = 1;
                ItemDialogManager.OpenDialog(itemNum);
                ItemsManager.SetItem(new int[] { itemNum });

                PlaySound.Play(GetItemSound);
            }
            else
            if (action == 13)
            {
                // The catch works only while the cat animator is in Cat@JareToLeft; in any other
                // state this action does nothing.
                CatAnimatorStateInfo = CatAnimator.GetCurrentAnimatorStateInfo(0);
                if(CatAnimatorStateInfo.IsName("Cat@JareToLeft"))
                {
                    UtilTouch.isEnabled = false;

                    CatObj.SetActive(false);
                    GirlAnimator.SetBool("isGetCat", true);
                    Vector3 girlPos = GirlObj.transform.localPosition;
                    // Only x and y are moved, to (0.22, -0.80); z is kept.
                    girlPos.x = 0.22f;
                    girlPos.y = -0.80f;
                    GirlObj.transform.localPosition = girlPos;

                    // Setting isUpdateStop stops Update, so the failure path can no longer fire
                    // before COfinishSuccess reports success 1.5 s later.
                    isUpdateStop = true;
                    StartCoroutine(COfinishSuccess(1.5f));
                    PlaySound.Play(NyaaSound);
                }
            }
            else
            if (action == 14)
            {
                CatAnimatorStateInfo = CatAnimator.GetCurrentAnimatorStateInfo(0);
                // Same catch as action 13, but it requires the Cat@Jare state.
                if (CatAnimatorStateInfo.IsName("Cat@Jare"))
                {
                    UtilTouch.isEnabled = false;

                    CatObj.SetActive(false);
                    GirlAnimator.SetBool("isGetCat", true);
                    Vector3 girlPos = GirlObj.transform.localPosition;
                    girlPos.x = 0.22f;
                    girlPos.y = -0.80f;
                    GirlObj.transform.localPosition = girlPos;

                    isUpdateStop = true;
                    StartCoroutine(COfinishSuccess(1.5f));
                    PlaySound.Play(NyaaSound);
                }
            }
        }
        else
        {
            if (action == 1)
            {
                // Only item value 1 has an effect on this panel. The slot object is found by name
                // as "HaveItem" plus the slot index, slid out with SlideLeftItem, and destroyed.
                if (itemVal == 1)
                {
                    UtilTouch.isEnabled = false;
                    GameObject haveItemObj = ItemsObj.transform.Find("HaveItem" + itemIndex).gameObject;
                    SlideLeftItem(haveItemObj);
                    Destroy(haveItemObj);
                    // Marks the left panel as the target that Update will later use for the ball,
                    // the hole and the cat sprite.
                    isLeftCrash = true;
                    StartCoroutine(COballSlow(0.2f));
                }
            }else
            if (action == 2)
            {
                if (itemVal == 1)
                {
                    UtilTouch.isEnabled = false;
                    GameObject haveItemObj = ItemsObj.transform.Find("HaveItem" + itemIndex).gameObject;
                    SlideLeftItem(haveItemObj);
                    Destroy(haveItemObj);
                    // isLeftCrash is left as it is here, so the right panel is the target unless
                    // item action 1 ran earlier.
                    StartCoroutine(COballSlow(0.2f));
                }
            }else
            if (action == 13)
            {
                // Only item value 2 works here. The panel colliders are turned off so the panels
                // cannot slide while the cat moves; touch comes back when CatFunfun's tween
                // completes.
                if (itemVal == 2)
                {
                    UtilTouch.isEnabled = false;
                    Action1_FusumaLeftColl.enabled = false;
                    Action2_FusumaRightColl.enabled = false;

                    GameObject haveItemObj = ItemsObj.transform.Find("HaveItem" + itemIndex).gameObject;
                    SlideLeftItem(haveItemObj);
                    Destroy(haveItemObj);
                    Action15_FusumaLeftMonkey_Obj.SetActive(true);
                    StartCoroutine(CatFunfun());
                    PlaySound.Play(MonkeyShanShanSound);
                }
            }else
            if (action == 14)
            {
                if (itemVal == 2)
                {
                    UtilTouch.isEnabled = false;
                    Action1_FusumaLeftColl.enabled = false;
                    Action2_FusumaRightColl.enabled = false;

                    GameObject haveItemObj = ItemsObj.transform.Find("HaveItem" + itemIndex).gameObject;
                    SlideLeftItem(haveItemObj);
                    Destroy(haveItemObj);
                    Action16_FusumaRightMonkey_Obj.SetActive(true);
                    StartCoroutine(CatFunfun());
                    PlaySound.Play(MonkeyShanShanSound);
                }
            }
        }

    }




    /// <summary>
    /// Waits one second, then moves the cat 0.9 toward whichever monkey is shown, checking the left
    /// one first. If neither is shown, moveX stays 0, but the 1 s tween still runs and re-enables
    /// touch.
    /// </summary>
    IEnumerator CatFunfun()
    {
        yield return new WaitForSeconds(1.0f);
        float moveX = 0;
        if (Action15_FusumaLeftMonkey_Obj.activeSelf)
        {
            moveX = -0.9f;
            CatAnimator.SetBool("isFunfunToLeft", true);
        }
        else
          if (Action16_FusumaRightMonkey_Obj.activeSelf)
        {
            moveX = 0.9f;
            CatAnimator.SetBool("isFunfunToRight", true);
        }

        CatObj.transform.DOLocalMove(new Vector3(CatObj.transform.localPosition.x + moveX, CatObj.transform.localPosition.y, CatObj.transform.localPosition.z), 1.0f).OnComplete(
          () =>
          {
              UtilTouch.isEnabled = true;
          });
    }

    /// <summary>
    /// ItemVal is ignored; this only hides the in-view actions and records the selected slot.
    /// </summary>
    protected override void SetActionInView(int ItemIndex, int ItemVal)
    {

        HideActionInView();

        selectedViewItemIndex = ItemIndex;

    }

    /// <summary>
    /// After the delay the girl returns to her recorded start and isBallSlow is set. Update reacts
    /// once the animator reports Girl@BallSlowBack.
    /// </summary>
    IEnumerator COballSlow(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        GirlObj.transform.localPosition = girlDefPos;
        GirlAnimator.SetBool("isBallSlow", true);
    }

    /// <summary>
    /// Waits out the catch animation before reporting success with 2.
    /// </summary>
    IEnumerator COfinishSuccess(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        SuccessGameManager.DoSuccess(2);
    }

}
