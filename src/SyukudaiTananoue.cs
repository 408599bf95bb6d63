/*
 * Runs one puzzle stage in which a girl needs a quiet spot to study while a cat keeps disturbing
 * her. StartAction is the single entry point for taps, with or without a held item, and it
 * dispatches on an action number. It toggles scene objects, swaps inventory values and runs
 * DOTween sequences. The sequences end in a failure, the success ending, or a return of touch
 * input. SetActionInView stores the slot of the item being viewed, which the view-based actions
 * later use to find and replace that inventory object. Boolean flags such as isTapeGet,
 * isAllBookYuka, isTanaMoved, isHammerGet and the three box-placement flags carry progress between
 * taps and decide which branch each tap takes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SyukudaiTananoue : StageManager
{

    // 猫、女の子
	[SerializeField] GameObject GirlObj;
	[SerializeField] GameObject CatObj;
    Animator CatAnimator;
    Animator GirlAnimator;
    Renderer RendGirl;
    /// <summary>
    /// Integer values written to the girl Animator's "type" parameter; each one selects one of her
    /// animation states.
    /// </summary>
    const int GIRL_IDLE = 0;
    const int GIRL_STUDY_CHAIR = 1;
    const int GIRL_STUDY_CHAIR_CAT = 2;
    const int GIRL_PUSH_UGOKANAI = 3;
    const int GIRL_HAA = 4;
    const int GIRL_PUSH = 5;
    const int GIRL_MIKANBOX_STUDY = 6;
    const int GIRL_MIKANBOX_STUDY_ASE = 7;
    const int GIRL_MIKANBOX_YATTA = 8;
    const int GIRL_HASHIGO = 9;

    /// <summary>
    /// Values written to the cat Animator's "type" parameter.
    /// </summary>
    const int CAT_IDLE = 0;
    const int CAT_RUN_LEFT = 1;
    const int CAT_RUN_RIGHT = 2;
    const int CAT_GORONE = 3;
    const int CAT_NOBI = 4;
    const int CAT_ZZZ = 5;

    // 机アクション
	[SerializeField] GameObject DeskChairObj;
	/// <summary>
	/// Close/open variants of the two desk drawers are separate objects, and only one variant of
	/// each drawer is active at a time; ChangeChestTop and ChangeChestBottom keep them consistent.
	/// </summary>
	[SerializeField] GameObject Action3_DeskTopClose_Obj;
	[SerializeField] GameObject Action4_DeskBottomClose_Obj;
	[SerializeField] GameObject Action6_DeskTopOpen_Obj;
	[SerializeField] GameObject Action9_DeskBottomOpenTape_Obj;
	[SerializeField] GameObject Action7_DeskBottomOpen_Obj;
	[SerializeField] GameObject Action50_Tape_Obj;
	[SerializeField] GameObject Action20_Bag_Obj;
	[SerializeField] GameObject ActionInView35_BagOpenArea_Obj;
	[SerializeField] GameObject ActionInView36_BagCloseArea_Obj;
	[SerializeField] GameObject Kemuri1Obj;
	/// <summary>
	/// Smoke sprite renderers cached so ViewKemuri can fade them without looking them up on every
	/// call.
	/// </summary>
	SpriteRenderer SpRendKemuri1;
	[SerializeField] GameObject Kemuri2Obj;
	SpriteRenderer SpRendKemuri2;

    // テーブルアクション
	[SerializeField] GameObject TableObj;
    Animator TableAnimator;
	/// <summary>
	/// Values written to the table Animator's "type" parameter while the girl is hidden and drawn
	/// as part of the table.
	/// </summary>
	const int TABLE_GIRL_STUDY = 1;
	const int TABLE_GIRL_STUDY_ASE = 2;
	const int TABLE_GIRL_STUDY_YATTA = 3;
	[SerializeField] GameObject AseObj;

    // 棚アクション
	[SerializeField] GameObject TanaObj;
	/// <summary>
	/// Each book has a shelf copy and a floor copy; dropping a book deactivates the shelf copy and
	/// activates the floor copy.
	/// </summary>
	[SerializeField] GameObject BookOneYukaObj;
	Renderer RendBookOneYuka;
	[SerializeField] GameObject BookTwoYukaObj;
	Renderer RendBookTwoYuka;
	[SerializeField] GameObject BookThreeYukaObj;
	Renderer RendBookThreeYuka;
	SpriteRenderer SpRendBookThreeYuka;
	[SerializeField] GameObject Action10_BookOne_Obj;
	[SerializeField] GameObject Action12_BookTwo_Obj;
	[SerializeField] GameObject Action14_BookThree_Obj;
	[SerializeField] GameObject Action21_MikanBoxBara_Obj;
	[SerializeField] GameObject Action30_PushTanaArea_Obj;
	[SerializeField] GameObject Action40_GetSyukudaiArea_Obj;
	[SerializeField] GameObject Action41_BookYukaArea_Obj;
	/// <summary>
	/// Loaded in SetStageIndividual and swapped onto the floor copy of book three once action 40
	/// has taken the item out of it.
	/// </summary>
	Sprite SpBookThreeSyukudaiNashi;
	[SerializeField] GameObject ActionInView37_BuildMikanBoxArea_Obj;
	[SerializeField] GameObject ActionInView38_HammerArea_Obj;
	[SerializeField] GameObject ActionInView39_ItakugiArea_Obj;
	[SerializeField] GameObject Action25_Itakugi_Obj;
	/// <summary>
	/// Cached so the push sequence can enable this collider once the shelf has moved.
	/// </summary>
	BoxCollider2D ItakugiColl;

	// MikanBox
    [SerializeField] GameObject Action80_MikanBoxObj;
	/// <summary>
	/// Shown only after the shelf push succeeds; using item value 9 here builds the ladder, which
	/// in turn shows the study-on-shelf area.
	/// </summary>
	[SerializeField] GameObject Action45_BuildHashigoArea_Obj;
	[SerializeField] GameObject Action93_StudyOnTanaArea_Obj;
	[SerializeField] GameObject HashigoTatekake_Obj;

	// クェスチョンマーク
	[SerializeField] GameObject SerigQuestion_Obj;

	/// <summary>
	/// Progress flags shared across taps; they only ever become true, except isAllBookYuka, which
	/// action 41 clears.
	/// </summary>
	bool isSyukudaiGet = false;
	bool isTapeGet = false;
	bool isAllBookYuka = false;
	bool isTanaMoved = false;
	bool isHammerGet = false;

    // 女の子移動
    Vector3 girlPushStartPos = new Vector3(-2.48f, -0.59f, 0f);
    /// <summary>
    /// Fixed local positions the girl is snapped to during the push and ladder sequences.
    /// </summary>
    Vector3 girlPushAfterPos = new Vector3(-2.25f, -0.81f, 0f);
    Vector3 girlHashigoPos = new Vector3(-1.2f, -0.7f, 0f);
    Vector3 girlOnTanaPos = new Vector3(0.29f, 3.54f, 0f);
    Vector3 girlDeskStudyPos = new Vector3(6.62f, -0.42f, 0f);
    /// <summary>
    /// Girl's sorting order at setup; sequences raise it to 9 temporarily and restore it from this
    /// value.
    /// </summary>
    int defGirlSortingOrder;
    /// <summary>
    /// Local X of each shelf book at setup, used by action 41 to re-place the books with the shelf
    /// offset once the shelf has moved.
    /// </summary>
    float defBookOneTanaPosX;
    float defBookTwoTanaPosX;
    float defBookThreeTanaPosX;
    /// <summary>
    /// Distance the shelf and girl slide during a successful push; the same value offsets the
    /// returned books afterwards.
    /// </summary>
    float tanaOffsetX = 1.3f;

    // 女の子脚立時の参考値
    Vector3 girlTableOnMikanBoxPos = new Vector3(0.71f, -2.63f, -0.2f);
    /// <summary>
    /// Spots where the placed box is put and the girl stands on it; the matching flag below records
    /// which spot is in use, and at most one flag is true at a time.
    /// </summary>
    Vector3 girlDeskOnMikanBoxPos = new Vector3(8.802f, 1.09f, -0.2f);
    Vector3 girlTanaOnMikanBoxPos = new Vector3(2.92f, 3.51f, -0.2f);
    bool isTableOnMikanBox = false;
    bool isDeskOnMikanBox = false;
    bool isTanaOnMikanBox = false;

    // 猫の移動参考値
    Vector3 catDeskRunPos = new Vector3(8.27f, -0.86f, 0f);
    /// <summary>
    /// Cat waypoints used by the desk, table and shelf sequences.
    /// </summary>
    Vector3 catOnDeskPos = new Vector3(8.04f, 0.96000004f, 0f);
    Vector3 catOnDeskGirlPos = new Vector3(6.847f, 0.7850001f, 0f);
    Vector3 catTableRunFailedPos = new Vector3(1.6f,-3.62f,0f);
    Vector3 catTableNobiPos = new Vector3(0.6f, -3.73f, 0f);
    Vector3 catTableZZZPos = new Vector3(-0.96f, -2.8f, 0f);
    Vector3 catTableOnMikanZZZPos = new Vector3(-0.18f, -1.84f, 0f);
    Vector3 catNobiChairPos = new Vector3(7.23f, -0.81f, 0f);
    Vector3 catOnDeskMikanBoxPos = new Vector3(7.73f, 1.69f, 0f);
    Vector3 catTanaBottomPos = new Vector3(2.79f, -0.89f, 0f);

    [SerializeField] AudioClip DosaSound;
    [SerializeField] AudioClip KataSound;
    [SerializeField] AudioClip GiiSound;
    [SerializeField] AudioClip KankanSound;
    [SerializeField] AudioClip TapeSound;
    [SerializeField] AudioClip TosutosuSound;
    [SerializeField] AudioClip PutSound;
    [SerializeField] AudioClip WritingPenSound;
    [SerializeField] AudioClip NyaaSound;
    [SerializeField] AudioClip CatDosunSound;
    [SerializeField] AudioClip ChestCloseSound;
    [SerializeField] AudioClip ChestOpenSound;
    [SerializeField] AudioClip BagCloseSound;
    [SerializeField] AudioClip BagOpenSound;
    
	protected override void Awake ()
	{
		base.Awake ();
	}

	// Use this for initialization
	protected override void SetStageIndividual ()
	{
		// Stage-specific values are set before the base call, which runs after them.
		stageWidth = 14.4f;
        this.HintManager.SetHintContentButtonPos(3);

		base.SetStageIndividual ();

        // Components are cached once here, and every later action reads these references.
        CatAnimator = CatObj.GetComponent<Animator>();
        GirlAnimator = GirlObj.GetComponent<Animator>();
        RendGirl = GirlObj.GetComponent<Renderer>();
        // Saved before any sequence changes the girl's sorting order, so it is her starting value.
        defGirlSortingOrder = RendGirl.sortingOrder;
        TableAnimator = TableObj.GetComponent<Animator>();
        RendBookOneYuka = BookOneYukaObj.GetComponent<Renderer>();
        RendBookTwoYuka = BookTwoYukaObj.GetComponent<Renderer>();
        RendBookThreeYuka = BookThreeYukaObj.GetComponent<Renderer>();
        ItakugiColl = Action25_Itakugi_Obj.GetComponent<BoxCollider2D>();
        SpRendKemuri1 = Kemuri1Obj.GetComponent<SpriteRenderer>();
        SpRendKemuri2 = Kemuri2Obj.GetComponent<SpriteRenderer>();
        SpRendBookThreeYuka = BookThreeYukaObj.GetComponent<SpriteRenderer>();
        defBookOneTanaPosX = Action10_BookOne_Obj.transform.localPosition.x;
        defBookTwoTanaPosX = Action12_BookTwo_Obj.transform.localPosition.x;
        defBookThreeTanaPosX = Action14_BookThree_Obj.transform.localPosition.x;
        // The path depends on stageName, which is read only after the base setup has run.
        SpBookThreeSyukudaiNashi = Resources.Load<Sprite>("Stage/" + stageName + "/Book_03_SyukudaiNashiOnYuka");

	}

	/// <summary>
	/// Nothing runs after the mission for this stage.
	/// </summary>
	protected override void SetStageIndividualMissionAfter ()
	{
	}

    /// <summary>
    /// Only the pause/time-scale guard is present; no per-frame work follows it.
    /// </summary>
    void Update () {

        if (isUpdateStop || Time.timeScale < 1.0f)
		{
			return;
		}
    }

    void ViewKemuri(float refX, float refY)
    {
        // Puts the two smoke puffs 1.4 above the reference point, 0.5 to either side; for example,
        // with the cat at (-0.96, -2.8) the left puff starts at (-1.46, -1.4).
        Kemuri1Obj.transform.localPosition = new Vector3(refX - 0.5f, refY + 1.4f, Kemuri1Obj.transform.localPosition.z);
        Kemuri2Obj.transform.localPosition = new Vector3(refX + 0.5f, refY + 1.4f, Kemuri1Obj.transform.localPosition.z);
        // Each puff drifts 0.3 outward and 0.5 upward over 0.5 s; continuing the example, the left
        // puff ends at (-1.76, -0.9).
        Kemuri1Obj.transform.DOLocalMove(new Vector3(Kemuri1Obj.transform.localPosition.x - 0.3f, Kemuri1Obj.transform.localPosition.y + 0.5f, Kemuri1Obj.transform.localPosition.z), 0.5f);
        Kemuri2Obj.transform.DOLocalMove(new Vector3(Kemuri2Obj.transform.localPosition.x + 0.3f, Kemuri2Obj.transform.localPosition.y + 0.5f, Kemuri2Obj.transform.localPosition.z), 0.5f);
        // Fades in to opaque over the same 0.5 s, then snaps to fully transparent so the puffs
        // vanish at the end of the drift.
        SpRendKemuri1.DOFade(1f, 0.5f).OnComplete(() => {
            SpRendKemuri1.color = new Color(1f,1f,1f,0f);
        });
        SpRendKemuri2.DOFade(1f, 0.5f).OnComplete(() => {
            SpRendKemuri2.color = new Color(1f,1f,1f,0f);
        });

    }

	/// <summary>
	/// The tape object is drawn only while the top drawer is closed and the bottom drawer is open
	/// with the tape still inside, so opening the top hides it and closing the top shows it again
	/// in that case.
	/// </summary>
	void ChangeChestTop(bool isOpen)
	{
		if(isOpen){
			Action3_DeskTopClose_Obj.SetActive(false);
			Action6_DeskTopOpen_Obj.SetActive(true);
			Action50_Tape_Obj.SetActive(false);
		}else{
			Action3_DeskTopClose_Obj.SetActive(true);
			Action6_DeskTopOpen_Obj.SetActive(false);
			// Action9 being active means the bottom drawer is open with the tape still inside.
			if(Action9_DeskBottomOpenTape_Obj.activeSelf){
				Action50_Tape_Obj.SetActive(true);
			}
		}
	}

	/// <summary>
	/// The open bottom drawer has two variants, one with the tape and one without, and isTapeGet
	/// picks which one to show.
	/// </summary>
	void ChangeChestBottom(bool isOpen)
	{
		if(isOpen){
			Action4_DeskBottomClose_Obj.SetActive(false);
			if(isTapeGet){
				Action7_DeskBottomOpen_Obj.SetActive(true);
				Action9_DeskBottomOpenTape_Obj.SetActive(false);
				Action50_Tape_Obj.SetActive(false);
			}else{
				Action7_DeskBottomOpen_Obj.SetActive(false);
				Action9_DeskBottomOpenTape_Obj.SetActive(true);
				// The tape stays hidden while the top drawer is open, matching the rule in
				// ChangeChestTop.
				Action50_Tape_Obj.SetActive(!Action6_DeskTopOpen_Obj.activeSelf);
			}
		}else{
			Action4_DeskBottomClose_Obj.SetActive(true);
			Action7_DeskBottomOpen_Obj.SetActive(false);
			Action9_DeskBottomOpenTape_Obj.SetActive(false);
			Action50_Tape_Obj.SetActive(false);
		}
	}

	/// <summary>
	/// Dispatches every tap on this stage; param[0] is the action number, and param[1] and
	/// param[2], when given, are the inventory slot index and the value of the item used.
	/// </summary>
	public override void StartAction(params int[] param)
	{
        int Action = param[0];
        int? ItemIndex = null, ItemVal = null;
        // A call with more than one parameter must pass both the slot index and the item value,
        // since param[2] is read without a further length check.
        if (1 < param.Length)
        {
            ItemIndex = param[1];
            ItemVal = param[2];
        }

        // No item value means a plain tap; otherwise the second branch matches an action and an
        // item value together.
        if(ItemVal == null)
        {
			if(Action == 3){
				ChangeChestTop(true);
                this.PlaySound.Play(ChestOpenSound);
			}else if(Action == 6){
				ChangeChestTop(false);
                this.PlaySound.Play(ChestCloseSound);
			}else if(Action == 4){
				ChangeChestBottom(true);
                this.PlaySound.Play(ChestOpenSound);
			}else if(Action == 7 || Action == 9){
				ChangeChestBottom(false);
                this.PlaySound.Play(ChestCloseSound);
			}else if(Action == 10){
				// The book dropped later gets one extra sorting step for each book already on the
				// floor, so it draws on top; after a reset to 15, dropping book one, then two,
				// then three gives 15, 16 and 17.
				if(BookTwoYukaObj.activeSelf){
					RendBookOneYuka.sortingOrder ++;
				}
				if(BookThreeYukaObj.activeSelf){
					RendBookOneYuka.sortingOrder ++;
				}
				Action10_BookOne_Obj.SetActive(false);
				BookOneYukaObj.SetActive(true);
				// Dropping book one or two hides the item pickup area, so that area stays
				// reachable only while book three was the last book dropped and its item has not
				// been taken.
				Action40_GetSyukudaiArea_Obj.SetActive(false);
				Action41_BookYukaArea_Obj.SetActive(true);
				// The push in action 30 succeeds only once this flag is set, which requires all
				// three books to be on the floor.
				if(BookOneYukaObj.activeSelf && BookTwoYukaObj.activeSelf && BookThreeYukaObj.activeSelf){
					isAllBookYuka = true;
				}
                this.PlaySound.Play(DosaSound);
			}else if(Action == 12){
				if(BookOneYukaObj.activeSelf){
					RendBookTwoYuka.sortingOrder ++;
				}
				if(BookThreeYukaObj.activeSelf){
					RendBookTwoYuka.sortingOrder ++;
				}
				Action12_BookTwo_Obj.SetActive(false);
				BookTwoYukaObj.SetActive(true);
				Action40_GetSyukudaiArea_Obj.SetActive(false);
				Action41_BookYukaArea_Obj.SetActive(true);
				if(BookOneYukaObj.activeSelf && BookTwoYukaObj.activeSelf && BookThreeYukaObj.activeSelf){
					isAllBookYuka = true;
				}
                this.PlaySound.Play(DosaSound);
			}else if(Action == 14){
				if(BookOneYukaObj.activeSelf){
					RendBookThreeYuka.sortingOrder ++;
				}
				if(BookTwoYukaObj.activeSelf){
					RendBookThreeYuka.sortingOrder ++;
				}
				Action14_BookThree_Obj.SetActive(false);
				BookThreeYukaObj.SetActive(true);
				// The pickup area comes back only while the item inside book three has not been
				// taken yet.
				if(!isSyukudaiGet){
					Action40_GetSyukudaiArea_Obj.SetActive(true);
				}
				Action41_BookYukaArea_Obj.SetActive(true);
				if(BookOneYukaObj.activeSelf && BookTwoYukaObj.activeSelf && BookThreeYukaObj.activeSelf){
					isAllBookYuka = true;
				}
                this.PlaySound.Play(DosaSound);
			}else if(Action == 41){
				// Once the shelf has moved, returned books are placed at their setup X plus the
				// 1.3 shift so they line up with the moved shelf.
				if(isTanaMoved){
					Action10_BookOne_Obj.transform.localPosition = new Vector3(defBookOneTanaPosX + tanaOffsetX, Action10_BookOne_Obj.transform.localPosition.y, Action10_BookOne_Obj.transform.localPosition.z);
					Action12_BookTwo_Obj.transform.localPosition = new Vector3(defBookTwoTanaPosX + tanaOffsetX, Action12_BookTwo_Obj.transform.localPosition.y, Action12_BookTwo_Obj.transform.localPosition.z);
					Action14_BookThree_Obj.transform.localPosition = new Vector3(defBookThreeTanaPosX + tanaOffsetX, Action14_BookThree_Obj.transform.localPosition.y, Action14_BookThree_Obj.transform.localPosition.z);
				}
				Action10_BookOne_Obj.SetActive(true);
				Action12_BookTwo_Obj.SetActive(true);
				Action14_BookThree_Obj.SetActive(true);
				BookOneYukaObj.SetActive(false);
				BookTwoYukaObj.SetActive(false);
				BookThreeYukaObj.SetActive(false);
				Action40_GetSyukudaiArea_Obj.SetActive(false);
				Action41_BookYukaArea_Obj.SetActive(false);
				// Resets the floor books' sorting orders so the increment rule in actions 10, 12
				// and 14 starts again from 15.
				RendBookOneYuka.sortingOrder = 15;
				RendBookTwoYuka.sortingOrder = 15;
				RendBookThreeYuka.sortingOrder = 15;
                isAllBookYuka = false;
                this.PlaySound.Play(KataSound);
			}else if(Action == 21){
				Action21_MikanBoxBara_Obj.SetActive(false);
                // Actions 21, 25, 40, 50 and 20 each hide or change the tapped object and add a
                // fixed item value (7, 10, 6, 1 and 2) with a dialog.
                int itemVal = 7;
                this.ItemDialogManager.OpenDialog(itemVal);
                this.ItemsManager.SetItem(new int[]{itemVal});
                this.PlaySound.Play(GetItemSound);
			}else if(Action == 25){
				Action25_Itakugi_Obj.SetActive(false);
                int itemVal = 10;
                this.ItemDialogManager.OpenDialog(itemVal);
                this.ItemsManager.SetItem(new int[]{itemVal});
                this.PlaySound.Play(GetItemSound);
			}else if(Action == 40){
				// Switches floor book three to the sprite without the item, so it no longer shows
				// the item that was taken.
				SpRendBookThreeYuka.sprite = SpBookThreeSyukudaiNashi;
				Action40_GetSyukudaiArea_Obj.SetActive(false);
                int itemVal = 6;
                this.ItemDialogManager.OpenDialog(itemVal);
                this.ItemsManager.SetItem(new int[]{itemVal});
				isSyukudaiGet = true;
                this.PlaySound.Play(GetItemSound);
			}else if(Action == 30){
				// Touch is disabled for the whole push animation, and each path turns it back on
				// in its final callback.
				UtilTouch.isEnabled = false;
				// With all books on the floor the push succeeds; otherwise the girl strains, steps
				// back 0.24 and gives up.
				if(isAllBookYuka){
					GirlObj.transform.localPosition = girlPushStartPos;
					RendGirl.sortingOrder = 9;
					GirlAnimator.SetInteger("type",GIRL_PUSH_UGOKANAI);
					// Successful push timeline: 1 s straining, a 4 s slide, 1 s straining, then 1
					// s of relief, so touch returns about 7 s after the tap.
					DOTween.Sequence()
						.AppendInterval(1f)
						.AppendCallback(() => {
							GirlAnimator.SetInteger("type",GIRL_PUSH);
							// The girl and the shelf both slide by tanaOffsetX over 4 s with the
							// same InCubic ease, so they move together.
							GirlObj.transform.DOLocalMoveX(GirlObj.transform.localPosition.x + tanaOffsetX, 4f).SetEase(Ease.InCubic).OnComplete(() => {
								GirlAnimator.SetInteger("type",GIRL_PUSH_UGOKANAI);
								DOTween.Sequence()
									.AppendInterval(1f)
									.AppendCallback(() => {
										RendGirl.sortingOrder = defGirlSortingOrder;
										GirlObj.transform.localPosition = girlPushAfterPos;
										GirlAnimator.SetInteger("type",GIRL_HAA);
										DOTween.Sequence()
											.AppendInterval(1f)
											.AppendCallback(() => {
												GirlAnimator.SetInteger("type",GIRL_IDLE);
												ItakugiColl.enabled = true;
												Action30_PushTanaArea_Obj.SetActive(false);
												Action45_BuildHashigoArea_Obj.SetActive(true);
												// From here, action 41 places books with the shelf
												// offset and the ladder area is available.
												isTanaMoved = true;
												UtilTouch.isEnabled = true;
											});
									});
							});
							TanaObj.transform.DOLocalMoveX(TanaObj.transform.localPosition.x + tanaOffsetX, 4f).SetEase(Ease.InCubic);
							// Five loops of 0.6 s play the creak sound every 0.6 s, which spans 3
							// s of the 4 s slide.
							DOTween.Sequence().AppendInterval(0.6f).SetLoops(5).OnStepComplete(() => {
								this.PlaySound.Play(GiiSound);
							});
						});
				}else{
					GirlObj.transform.localPosition = girlPushStartPos;
					// This local copy of the girl's current sorting order, not the field, is what
					// the failed push restores.
					int defGirlSortingOrder = RendGirl.sortingOrder;
					RendGirl.sortingOrder = 9;
					GirlAnimator.SetInteger("type",GIRL_PUSH_UGOKANAI);
					DOTween.Sequence()
						.AppendInterval(1f)
						.AppendCallback(() => {
							// The girl steps back 0.24 from the push start position to play her
							// sigh.
							GirlObj.transform.localPosition = new Vector3(girlPushStartPos.x - 0.24f, girlPushStartPos.y, girlPushStartPos.z);
							GirlAnimator.SetInteger("type",GIRL_HAA);
							DOTween.Sequence()
									.AppendInterval(1f)
									.AppendCallback(() => {
										RendGirl.sortingOrder = defGirlSortingOrder;
										GirlAnimator.SetInteger("type",GIRL_IDLE);
										UtilTouch.isEnabled = true;
									});
						});
				}
			}else if(Action == 50){
				// The flag must be set before ChangeChestBottom(true) so the drawer switches to
				// its open-without-tape variant.
				isTapeGet = true;
				ChangeChestBottom(true);
                int itemVal = 1;
                this.ItemDialogManager.OpenDialog(itemVal);
                this.ItemsManager.SetItem(new int[]{itemVal});
                this.PlaySound.Play(GetItemSound);
			}else if(Action == 20){
				Action20_Bag_Obj.SetActive(false);
                int itemVal = 2;
                this.ItemDialogManager.OpenDialog(itemVal);
                this.ItemsManager.SetItem(new int[]{itemVal});
                this.PlaySound.Play(GetItemSound);
			}else if(Action == 35){
                // Actions 35, 36 and 38 act on the item currently open in the item view;
                // selectedViewItemIndex, stored by SetActionInView, names its "HaveItem" object.
                GameObject TargetItemObj = ItemsObj.transform.Find("HaveItem" + selectedViewItemIndex).gameObject;
                int BagItemVal = 3;
				// The opened bag gets value 5 if the hammer was already taken and 3 otherwise;
				// only value 3 brings back the hammer area.
				if(isHammerGet){
					BagItemVal = 5;
				}else{
					ActionInView38_HammerArea_Obj.GetComponent<ActionInViewManager>().SetPosition();
				}
				ActionInView36_BagCloseArea_Obj.GetComponent<ActionInViewManager>().SetPosition();
                // The new value takes the old item's slot X position, and the index returned by
                // SetItem lets OpenViewItem switch the view to the replacement before the old
                // object is destroyed.
                int ItemIndexOpen = this.ItemsManager.SetItem(new int[]{BagItemVal, (int)TargetItemObj.transform.localPosition.x});
                Destroy(TargetItemObj);
                OpenViewItem(ItemIndexOpen, BagItemVal);
                this.PlaySound.Play(BagOpenSound);
			}else if(Action == 36){
                // Closing the bag turns it back into item value 2, whichever open value it had.
                GameObject TargetItemObj = ItemsObj.transform.Find("HaveItem" + selectedViewItemIndex).gameObject;
                int CloseBagItemVal = 2;
                int ItemIndexClose = this.ItemsManager.SetItem(new int[]{CloseBagItemVal, (int)TargetItemObj.transform.localPosition.x});
                OpenViewItem(ItemIndexClose, CloseBagItemVal);
                Destroy(TargetItemObj);
                this.PlaySound.Play(BagCloseSound);
			}else if(Action == 38){
                GameObject TargetItemObj = ItemsObj.transform.Find("HaveItem" + selectedViewItemIndex).gameObject;
                // Taking the hammer replaces the viewed open bag with value 4 and sets
                // isHammerGet, so reopening the bag later yields value 5.
                int HammerItemVal = 4;
                int ItemIndexHammer = this.ItemsManager.SetItem(new int[]{HammerItemVal, (int)TargetItemObj.transform.localPosition.x});
                OpenViewItem(ItemIndexHammer, HammerItemVal);
                Destroy(TargetItemObj);
				isHammerGet = true;
                this.PlaySound.Play(GetItemSound);
			}else if(Action == 80){
                // Picking the placed box back up returns item value 8 without a dialog and clears
                // all three placement flags, so it can be placed elsewhere.
                int itemVal = 8;
                this.ItemsManager.SetItem(new int[]{itemVal});
                Action80_MikanBoxObj.SetActive(false);
                isTableOnMikanBox = false;
                isDeskOnMikanBox = false;
                isTanaOnMikanBox = false;
                this.PlaySound.Play(PutSound);
			}
		}else{
			// Item-use branch; each match plays its effect and consumes the used item through
			// SlideLeftItem and Destroy on "HaveItem" plus the used slot index.
			if(Action == 91 && ItemVal == 6){
                UtilTouch.isEnabled = false;
				DeskChairObj.SetActive(false);
				GirlObj.transform.localPosition = girlDeskStudyPos;
				GirlAnimator.SetInteger("type",GIRL_STUDY_CHAIR);
				DOTween.Sequence()
					.AppendInterval(1f)
					.AppendCallback(() => {
						CatAnimator.SetInteger("type",CAT_RUN_RIGHT);
						CatObj.transform.DOLocalMove(catDeskRunPos, 2f).OnComplete(() => {
							CatAnimator.SetInteger("type",CAT_IDLE);
							CatObj.transform.localPosition = catOnDeskPos;
							DOTween.Sequence()
								.AppendInterval(1f)
								.AppendCallback(() => {
									CatObj.transform.localPosition = catOnDeskGirlPos;
									CatAnimator.SetInteger("type",CAT_GORONE);
									GirlAnimator.SetInteger("type",GIRL_STUDY_CHAIR_CAT);
									ViewKemuri(CatObj.transform.localPosition.x, CatObj.transform.localPosition.y);
									DOTween.Sequence()
										.AppendInterval(1.4f)
										.AppendCallback(() => {
											FailedGameManager.DoFailed(1);
										});
									this.PlaySound.Play(CatDosunSound);
								});
							this.PlaySound.Play(NyaaSound);
						});
					});
                // The used item is consumed right away, while the desk sequence keeps running on
                // its timers.
                GameObject TargetItemObj = ItemsObj.transform.Find("HaveItem" + ItemIndex).gameObject;
                SlideLeftItem(TargetItemObj);
                Destroy(TargetItemObj);
                this.PlaySound.Play(WritingPenSound);
			}else if(Action == 39 && ItemVal == 4){
                // Combines two items: the viewed one, from selectedViewItemIndex, is replaced in
                // its slot by value 9 and the used one is consumed; action 37 with value 1 follows
                // the same pattern and yields value 8.
                GameObject TargetItemObj = ItemsObj.transform.Find("HaveItem" + selectedViewItemIndex).gameObject;
                GameObject TargetItemObjRef = ItemsObj.transform.Find("HaveItem" + ItemIndex).gameObject;
                int TargetItemVal = 9;
                // SetItem reads the viewed item's X before either object is destroyed, which is
                // why Destroy comes last.
                int ItemIndexOpen = this.ItemsManager.SetItem(new int[]{TargetItemVal, (int)TargetItemObj.transform.localPosition.x});
                SlideLeftItem(TargetItemObjRef);
                OpenViewItem(ItemIndexOpen, TargetItemVal);
                Destroy(TargetItemObj);
                Destroy(TargetItemObjRef);
                this.PlaySound.Play(KankanSound);
			}else if(Action == 45 && ItemVal == 9){
                UtilTouch.isEnabled = false;
				Action45_BuildHashigoArea_Obj.SetActive(false);
				RendGirl.sortingOrder = 9;
				GirlObj.transform.localPosition = girlHashigoPos;
				GirlAnimator.SetInteger("type",GIRL_HASHIGO);
				DOTween.Sequence()
					.AppendInterval(1.6f)
					.AppendCallback(() => {
						RendGirl.sortingOrder = defGirlSortingOrder;
						GirlObj.transform.localPosition = girlOnTanaPos;
						GirlAnimator.SetInteger("type",GIRL_IDLE);
						// Reuses the girl's climb position for the ladder object.
						HashigoTatekake_Obj.transform.localPosition = girlHashigoPos;
						Action93_StudyOnTanaArea_Obj.SetActive(true);
                        UtilTouch.isEnabled = true;
					});
                GameObject TargetItemObj = ItemsObj.transform.Find("HaveItem" + ItemIndex).gameObject;
                SlideLeftItem(TargetItemObj);
                Destroy(TargetItemObj);
                this.PlaySound.Play(TosutosuSound);
			}else if(Action == 37 && ItemVal == 1){
                GameObject TargetItemObj = ItemsObj.transform.Find("HaveItem" + selectedViewItemIndex).gameObject;
                GameObject TargetItemObjRef = ItemsObj.transform.Find("HaveItem" + ItemIndex).gameObject;
                int TargetItemVal = 8;
                int ItemIndexOpen = this.ItemsManager.SetItem(new int[]{TargetItemVal, (int)TargetItemObj.transform.localPosition.x});
                SlideLeftItem(TargetItemObjRef);
                OpenViewItem(ItemIndexOpen, TargetItemVal);
                Destroy(TargetItemObj);
                Destroy(TargetItemObjRef);
                this.PlaySound.Play(TapeSound);
			}else if(Action == 90 && ItemVal == 6){
                UtilTouch.isEnabled = false;
				GirlObj.SetActive(false);
				TableAnimator.SetInteger("type",TABLE_GIRL_STUDY);
				CatAnimator.SetInteger("type",CAT_RUN_LEFT);
				CatObj.transform.DOLocalMove(catTableRunFailedPos, 2f).OnComplete(() => {
					CatObj.transform.localPosition = catTableNobiPos;
					CatAnimator.SetInteger("type",CAT_NOBI);
					DOTween.Sequence()
						.AppendInterval(1.4f)
						.AppendCallback(() => {
							CatObj.transform.localPosition = catTableZZZPos;
							CatAnimator.SetInteger("type",CAT_ZZZ);
							TableAnimator.SetInteger("type",TABLE_GIRL_STUDY_ASE);
							ViewKemuri(CatObj.transform.localPosition.x, CatObj.transform.localPosition.y);
							DOTween.Sequence()
								.AppendInterval(2f)
								.AppendCallback(() => {
									FailedGameManager.DoFailed(1);
								});
							this.PlaySound.Play(CatDosunSound);
						});
					this.PlaySound.Play(NyaaSound);
				});
                GameObject TargetItemObj = ItemsObj.transform.Find("HaveItem" + ItemIndex).gameObject;
                SlideLeftItem(TargetItemObj);
                Destroy(TargetItemObj);
                this.PlaySound.Play(WritingPenSound);
			}else if(Action == 90 && ItemVal == 8){
				Action80_MikanBoxObj.transform.localPosition = girlTableOnMikanBoxPos;
				Action80_MikanBoxObj.SetActive(true);
                GameObject TargetItemObj = ItemsObj.transform.Find("HaveItem" + ItemIndex).gameObject;
                SlideLeftItem(TargetItemObj);
                Destroy(TargetItemObj);
				isTableOnMikanBox = true;
				isDeskOnMikanBox = false;
				isTanaOnMikanBox = false;
                this.PlaySound.Play(PutSound);
			}else if(Action == 91 && ItemVal == 8){
				Action80_MikanBoxObj.transform.localPosition = girlDeskOnMikanBoxPos;
				Action80_MikanBoxObj.SetActive(true);
                GameObject TargetItemObj = ItemsObj.transform.Find("HaveItem" + ItemIndex).gameObject;
                SlideLeftItem(TargetItemObj);
                Destroy(TargetItemObj);
				isTableOnMikanBox = false;
				isDeskOnMikanBox = true;
				isTanaOnMikanBox = false;
                this.PlaySound.Play(PutSound);
			}else if(Action == 93 && ItemVal == 8){
				Action80_MikanBoxObj.transform.localPosition = girlTanaOnMikanBoxPos;
				Action80_MikanBoxObj.SetActive(true);
                GameObject TargetItemObj = ItemsObj.transform.Find("HaveItem" + ItemIndex).gameObject;
                SlideLeftItem(TargetItemObj);
                Destroy(TargetItemObj);
				isTableOnMikanBox = false;
				isDeskOnMikanBox = false;
				isTanaOnMikanBox = true;
                this.PlaySound.Play(PutSound);
			}else if(Action == 80 && ItemVal == 6){
				// Table and desk placements both end in DoFailed(1) after the cat disturbs the
				// girl.
				if(isTableOnMikanBox){
                    UtilTouch.isEnabled = false;
					GirlObj.transform.localPosition = girlTableOnMikanBoxPos;
					GirlAnimator.SetInteger("type",GIRL_MIKANBOX_STUDY);
					CatAnimator.SetInteger("type",CAT_RUN_LEFT);
					CatObj.transform.DOLocalMove(catTableRunFailedPos, 2f).OnComplete(() => {
						CatObj.transform.localPosition = catTableNobiPos;
						CatAnimator.SetInteger("type",CAT_NOBI);
						DOTween.Sequence()
							.AppendInterval(1.4f)
							.AppendCallback(() => {
								CatObj.transform.localPosition = catTableOnMikanZZZPos;
								CatAnimator.SetInteger("type",CAT_ZZZ);
								GirlAnimator.SetInteger("type",GIRL_MIKANBOX_STUDY_ASE);
								ViewKemuri(CatObj.transform.localPosition.x, CatObj.transform.localPosition.y);
								DOTween.Sequence()
									.AppendInterval(1.4f)
									.AppendCallback(() => {
										FailedGameManager.DoFailed(1);
									});
								this.PlaySound.Play(CatDosunSound);
							});
						this.PlaySound.Play(NyaaSound);
					});
                    this.PlaySound.Play(WritingPenSound);
				}else if(isDeskOnMikanBox){
                    UtilTouch.isEnabled = false;
					GirlObj.transform.localPosition = girlDeskOnMikanBoxPos;
					GirlAnimator.SetInteger("type",GIRL_MIKANBOX_STUDY);
					DOTween.Sequence()
						.AppendInterval(1f)
						.AppendCallback(() => {
							CatAnimator.SetInteger("type",CAT_RUN_RIGHT);
							CatObj.transform.DOLocalMove(catDeskRunPos, 2f).OnComplete(() => {
								CatAnimator.SetInteger("type",CAT_NOBI);
								CatObj.transform.localPosition = catNobiChairPos;
								DOTween.Sequence()
									.AppendInterval(1f)
									.AppendCallback(() => {
										// Sorting order 111 makes the cat render over objects with
										// a lower order while it lies on the desk.
										CatObj.GetComponent<Renderer>().sortingOrder = 111;
										CatObj.transform.localPosition = catOnDeskMikanBoxPos;
										CatAnimator.SetInteger("type",CAT_GORONE);
										GirlAnimator.SetInteger("type",GIRL_MIKANBOX_STUDY_ASE);
										ViewKemuri(CatObj.transform.localPosition.x, CatObj.transform.localPosition.y);
										DOTween.Sequence()
											.AppendInterval(1.4f)
											.AppendCallback(() => {
												FailedGameManager.DoFailed(1);
											});
										this.PlaySound.Play(CatDosunSound);
									});
								this.PlaySound.Play(NyaaSound);
							});
						});
                    this.PlaySound.Play(WritingPenSound);
				}else if(isTanaOnMikanBox){
                    UtilTouch.isEnabled = false;
					GirlObj.transform.localPosition = girlOnTanaPos;
					// Moves this stage's own object to world position (0, -1.8) over one second
					// before the shelf scene plays.
					gameObject.transform.DOMove(new Vector2(0f,-1.8f), 1f).OnComplete(() => {
						GirlObj.transform.localPosition = girlTanaOnMikanBoxPos;
						GirlAnimator.SetInteger("type",GIRL_MIKANBOX_STUDY);
						CatAnimator.SetInteger("type",CAT_RUN_LEFT);
						CatObj.transform.DOLocalMove(catTanaBottomPos, 2f).OnComplete(() => {
							SerigQuestion_Obj.SetActive(true);
							CatAnimator.SetInteger("type",CAT_NOBI);
							DOTween.Sequence()
								.AppendInterval(1.4f)
								.AppendCallback(() => {
									// Triples the girl's animation speed for 3 s while the sweat
									// object is shown, then restores speed 1 before her success
									// pose.
									GirlAnimator.speed = 3f;
									AseObj.SetActive(true);
									DOTween.Sequence()
										.AppendInterval(3f)
										.AppendCallback(() => {
											AseObj.SetActive(false);
											GirlAnimator.speed = 1f;
											GirlAnimator.SetInteger("type",GIRL_MIKANBOX_YATTA);
											DOTween.Sequence()
												.AppendInterval(2f)
												.AppendCallback(() => {
													// Success ending 2 fires about 9.4 s after the scene
													// starts: 1 s move, 2 s cat run, 1.4 s, 3 s and then
													// 2 s.
													SuccessGameManager.DoEndingSuccess(2);
												});
											this.PlaySound.Play(NyaaSound);
										});
								});
							this.PlaySound.Play(NyaaSound);
						});
						this.PlaySound.Play(WritingPenSound);
					});
				}
                // Consumes the used item once the chosen sequence has been started.
                GameObject TargetItemObj = ItemsObj.transform.Find("HaveItem" + ItemIndex).gameObject;
                SlideLeftItem(TargetItemObj);
                Destroy(TargetItemObj);
			}
		}
	}

	/// <summary>
	/// Called when an item is opened in the item view; it shows only the in-view tap areas that
	/// match that item's value and remembers its slot for the view-based actions in StartAction.
	/// </summary>
	protected override void SetActionInView(int ItemIndex, int ItemVal)
    {
        // Clears areas left from a previously viewed item, so values with no case show no area.
        HideActionInView();
        // Value 3 shows both the close area and the hammer area, while value 5 shows only the
        // close area.
        switch (ItemVal)
        {
            case 2:
                ActionInView35_BagOpenArea_Obj.GetComponent<ActionInViewManager>().SetPosition();
                break;
            case 3:
                ActionInView36_BagCloseArea_Obj.GetComponent<ActionInViewManager>().SetPosition();
				ActionInView38_HammerArea_Obj.GetComponent<ActionInViewManager>().SetPosition();
                break;
			case 5:
                ActionInView36_BagCloseArea_Obj.GetComponent<ActionInViewManager>().SetPosition();
                break;
			case 7:
                ActionInView37_BuildMikanBoxArea_Obj.GetComponent<ActionInViewManager>().SetPosition();
                break;
			case 10:
                ActionInView39_ItakugiArea_Obj.GetComponent<ActionInViewManager>().SetPosition();
                break;
        }
        // Actions 35, 36, 38, 39 and 37 read this index to find the viewed item's "HaveItem"
        // object.
        selectedViewItemIndex = ItemIndex;
    }

}
