/*
 * Runs a stage with two endings, chosen by which item is used on Action3_HaeZoneObj. HaeObj
 * patrols through two looping yoyo tweens that SetStageIndividual creates, and the endings kill
 * those tweens. Taps collect NewsPaper (item 1) and Bat (item 2), and action 4 turns a viewed item
 * 1 into item 3 in the same slot. Item 2 starts CrashTV: the cat and girl chase back and forth
 * until the girl hits TVObj, and the mother's entrance leads to FailedGameManager.DoFailed(1).
 * Item 3 starts KillHae: the girl hits HaeObj above the TV, and SuccessGameManager.DoSuccess(2)
 * follows.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class HaeBachin : StageManager
{
	

	[SerializeField]	GameObject CatObj;
	[SerializeField]	GameObject GirlObj;
	[SerializeField]	GameObject MotherObj;
	Animator CatAnimator; AnimatorStateInfo CatAnimatorStateInfo;
	Animator GirlAnimator; AnimatorStateInfo GirlAnimatorStateInfo;
	
	[SerializeField]	GameObject HaeObj;
	Animator HaeAnimator;
	Sprite SpHaeDeath;
	/// <summary>
	/// Patrol tweens created in SetStageIndividual. Both endings must kill them before moving
	/// HaeObj elsewhere, or the loops would keep driving its position.
	/// </summary>
	Tweener HaeTweenX;
	Tweener HaeTweenY;
	SpriteRenderer SpRendHae;
	
	[SerializeField]	GameObject TVObj;
	SpriteRenderer SpRendTV; Sprite SpTVCrash;//TVCrash
	
	[SerializeField]	GameObject SoundBachinObj;
	[SerializeField]	GameObject SoundDogyaObj;
	[SerializeField]	GameObject AttackObj;
	
    [SerializeField]	GameObject Action1_NewsPaperObj;
    [SerializeField]	GameObject Action2_BatObj;
    [SerializeField]	GameObject Action3_HaeZoneObj;
    [SerializeField]	GameObject ActionInView4_MaruNewsPaperObj;

    Vector3 HaeDefPos;
	
	//GIRL
	const int GIRL_IDLE = 0;
    const int GIRL_ANGRY_BAT = 1;
    const int GIRL_ANGRY_BAT_TO_LEFT = 2;
    const int GIRL_ANGRY_BAT_CRASH = 3;
    const int GIRL_GAAN = 4;
    const int GIRL_WAIT_PAPER = 5;
    const int GIRL_ATTACK_PAPER = 6;
    const int GIRL_HAPPY = 7;
	//CAT
    const int CAT_IDLE = 0;
    const int CAT_RUN_TO_RIGHT = 1;
    const int CAT_RUN_TO_LEFT = 2;
    const int CAT_BACK = 3;
    const int CAT_BACK_GAAN = 4;
    const int CAT_OSHIRI_FURIFURI = 5;
	
    [SerializeField]  AudioClip BatCrashSound;
    [SerializeField]  AudioClip HaeBunSound;
    [SerializeField]  AudioClip ShinbunshiMarumeSound;
    [SerializeField]  AudioClip ShinbunshiBachinSound;
	
	
	protected override void Awake () {
		base.Awake();
	}
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
        if (isUpdateStop || Time.timeScale < 1) return;
		
	}
	
	protected override void SetStageIndividual()
	{
		
		stageWidth	= 14.4f;
		
		HintManager.SetHintContentButtonPos(1);
		base.SetStageIndividual();
		
		
		CatAnimator = CatObj.GetComponent<Animator>();
		GirlAnimator = GirlObj.GetComponent<Animator>();
		HaeAnimator = HaeObj.GetComponent<Animator>();
		
		// Fixed before the patrol tweens start, so it records the resting spot they oscillate
		// around.
		HaeDefPos = HaeObj.transform.localPosition;
		
		SpRendHae = HaeObj.GetComponent<SpriteRenderer>();
		SpRendTV = TVObj.GetComponent<SpriteRenderer>();
		SpTVCrash = Resources.Load<Sprite>("Stage/_General/TVCrash");
		SpHaeDeath = Resources.Load<Sprite>("Stage/" + stageName + "/HaeDeath");
		
		// Swings 3 units right and back with 1s per leg, flipping the sprite at every turn so it
		// faces the way it moves.
		HaeTweenX = HaeObj.transform.DOLocalMoveX(HaeDefPos.x + 3f, 1f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad).OnStepComplete(() => {
			SpRendHae.flipX = !SpRendHae.flipX;
			
		});

		
		// Starts 0.5s after the X loop so the two axes are out of phase, which gives a curved
		// path.
		HaeTweenY = HaeObj.transform.DOLocalMoveY(HaeDefPos.y + 1f, 1f).SetDelay(0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
	}
	
	protected override void SetStageIndividualMissionAfter()
	{
		
	}
	
	/// <summary>
	/// Success sequence: after 2s HaeObj travels 0.5s to 1 unit above TVObj. About 1s later the
	/// girl lunges there, and 1s after her lunge ends the happy poses play. 1.5s after that,
	/// DoSuccess(2) is called.
	/// </summary>
	private void KillHae()
	{
		GirlObj.transform.localPosition = new Vector3(4.85f,-1.74f,GirlObj.transform.localPosition.z);
		Vector3 girlPos = GirlObj.transform.localPosition;
		GirlAnimator.SetInteger("type", GIRL_WAIT_PAPER);
		HaeObj.transform.DOLocalMove(new Vector3(TVObj.transform.localPosition.x,TVObj.transform.localPosition.y + 1f,HaeDefPos.z), 0.5f).SetDelay(2f).OnComplete(()=>{

			HaeTweenX.Kill(false);
			HaeTweenY.Kill(false);
			// Frozen so HaeObj holds still while the girl winds up.
			HaeAnimator.speed = 0.0f;
			GirlObj.transform.DOLocalMove(new Vector3(TVObj.transform.localPosition.x - 1f,TVObj.transform.localPosition.y - 2f,GirlObj.transform.localPosition.z), 0.2f).SetDelay(1f).OnStart(()=>{
				
				// HaeObj is hidden while AttackObj's 0.8s punch plays, then reappears with the
				// death sprite.
				HaeObj.SetActive(false);
				AttackObj.SetActive(true);
				AttackObj.transform.DOPunchScale(new Vector3(0.5f,0.5f), 0.8f, 10, 1.0f).OnComplete(()=>{
					
					AttackObj.SetActive(false);
					SpRendHae.sprite = SpHaeDeath;
					// Disabled after the sprite swap, so the animator cannot replace the death
					// sprite.
					HaeAnimator.enabled = false;
					HaeObj.SetActive(true);
					// Drops 3 units and drifts 0.5 right over 1.6s, then hides.
					HaeObj.transform.DOLocalMove(new Vector3(HaeObj.transform.localPosition.x + 0.5f,HaeObj.transform.localPosition.y - 3f,HaeObj.transform.localPosition.z), 1.6f).OnComplete(()=>{
						HaeObj.SetActive(false);
					});
				});
				SoundBachinObj.SetActive(true);
				SoundBachinObj.transform.DOPunchScale(new Vector3(0.5f,0.5f), 0.8f, 10, 1.0f).OnComplete(()=>{
					SoundBachinObj.SetActive(false);
				});
				GirlAnimator.SetInteger("type", GIRL_ATTACK_PAPER);
				
				PlaySound.Play(ShinbunshiBachinSound);
			}).OnComplete(()=>{
				DOTween.Sequence().AppendInterval(1.0f).AppendCallback(()=>{
					
					GirlAnimator.SetInteger("type", GIRL_HAPPY);
					CatAnimator.SetInteger("type", CAT_OSHIRI_FURIFURI);
					
					DOTween.Sequence().AppendInterval(1.5f).AppendCallback(()=>{
						isUpdateStop = true;
						
						SuccessGameManager.DoSuccess(2);
					});
					
				});
			});

			// Runs when HaeObj reaches the TV, ending the HaeBunSound started below.
			PlaySound.Stop();
			
		});
		
		PlaySound.Play(HaeBunSound);
		
		CatObj.transform.localPosition = new Vector3(5.45f,-2.07f,CatObj.transform.localPosition.z);
		Vector3 CatPos = CatObj.transform.localPosition;
		CatAnimator.SetInteger("type", CAT_BACK);
		
	}
	
	
	/// <summary>
	/// Failure sequence: the cat and girl each run 3 units right and back on yoyo loops of 1s per
	/// leg. The girl's loop triggers the TV hit after its fourth leg.
	/// </summary>
	private void CrashTV()
	{
		CatObj.transform.localPosition = new Vector3(5.45f,-2.07f,CatObj.transform.localPosition.z);
		Vector3 CatPos = CatObj.transform.localPosition;
		Tweener CatTweenX = CatObj.transform.DOLocalMoveX(CatPos.x + 3f, 1f).SetDelay(0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad).OnStepComplete(()=>{
			
			// Toggles between the run-right and run-left states at each turn, based on the state
			// the animator is in now.
			CatAnimatorStateInfo = CatAnimator.GetCurrentAnimatorStateInfo(0);
			
			if(         CatAnimatorStateInfo.IsName("Cat@RunToRight")){
				CatAnimator.SetInteger("type", CAT_RUN_TO_LEFT);
			}else{
				CatAnimator.SetInteger("type", CAT_RUN_TO_RIGHT);
			}

		});
		CatAnimator.SetInteger("type", CAT_RUN_TO_RIGHT);
		
		
		// Counts completed legs of the girl's loop and is captured by the lambda below. It is
		// checked before the increment at the end of the callback.
		int girlCount = 1;
		GirlObj.transform.localPosition = new Vector3(4.85f,-1.74f,GirlObj.transform.localPosition.z);
		Vector3 girlPos = GirlObj.transform.localPosition;
		// Created in its own statement so the callback chained below can kill it, because a lambda
		// may only use a local that is already assigned.
		Tweener GirlAngryTweenX = GirlObj.transform.DOLocalMoveX(girlPos.x + 3f, 1f);
		GirlAngryTweenX.SetDelay(0.2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad).OnStepComplete(()=>{
			
			GirlAnimatorStateInfo = GirlAnimator.GetCurrentAnimatorStateInfo(0);
			
			if(         GirlAnimatorStateInfo.IsName("Girl@AngryBat")){
				GirlAnimator.SetInteger("type", GIRL_ANGRY_BAT_TO_LEFT);
			}else{
				GirlAnimator.SetInteger("type", GIRL_ANGRY_BAT);

				// Suppose the animator alternates as set. Leg 1 finds Girl@AngryBat (count 1 to
				// 2), and leg 2 sets it back (count 2 to 3). Leg 3 switches again (count 3 to 4),
				// and leg 4 passes the check with 4. The hit therefore begins about 4.2s in, with
				// the girl back at her start.
				if(girlCount >= 3){
					
					HaeTweenX.Kill(false);
					HaeTweenY.Kill(false);
					GirlAngryTweenX.Kill(false);
					// The girl and cat animators are frozen at speed 0, and HaeObj heads for the
					// TV.
					GirlAnimator.speed = 0.0f;
					CatTweenX.Kill(false);
					CatAnimator.speed = 0.0f;
					CatAnimator.SetInteger("type", CAT_BACK);

					SpRendHae.flipX = false;
					HaeObj.transform.DOLocalMove(new Vector3(TVObj.transform.localPosition.x,TVObj.transform.localPosition.y + 1f,HaeDefPos.z), 0.5f).OnComplete(()=>{
						HaeAnimator.speed = 0.0f;
						GirlObj.transform.DOLocalMove(new Vector3(TVObj.transform.localPosition.x - 1f,TVObj.transform.localPosition.y - 2f,GirlObj.transform.localPosition.z), 0.2f).SetDelay(1f).OnStart(()=>{
							GirlAnimator.SetInteger("type", GIRL_ANGRY_BAT_CRASH);
							SpRendHae.flipX = true;
							HaeAnimator.speed = 1f;
							// HaeObj escapes 5 units up and right over 2s while the TV takes the
							// hit.
							HaeObj.transform.DOLocalMove(new Vector3(HaeObj.transform.localPosition.x + 5f,HaeObj.transform.localPosition.y + 5f,HaeDefPos.z), 2f).SetEase(Ease.OutCubic);
							SpRendTV.sprite = SpTVCrash;
							TVObj.transform.DOPunchScale(new Vector3(0.5f,0.5f), 0.4f, 10, 1.0f).OnComplete(()=>{
								DOTween.Sequence().AppendInterval(1.0f).AppendCallback(()=>{
									
									
									
									CatAnimator.SetInteger("type", CAT_BACK_GAAN);

									
									// Steps the girl 0.8 left for her GAAN pose.
									Vector3 shiftedGirlPos = GirlObj.transform.localPosition;
									shiftedGirlPos.x = GirlObj.transform.localPosition.x - 0.8f;
									GirlObj.transform.localPosition = shiftedGirlPos;
									GirlAnimator.SetInteger("type", GIRL_GAAN);
									MotherObj.SetActive(true);
									// Once MotherObj reaches x 9.1, the game stops and DoFailed(1)
									// is called 1.5s later.
									MotherObj.transform.DOLocalMoveX(9.1f, 0.5f).OnComplete(()=>{
										
										DOTween.Sequence().AppendInterval(1.5f).AppendCallback(()=>{
											isUpdateStop = true;
											
											
											FailedGameManager.DoFailed(1);
											
										});
										
									});
									
								});
							});
							SoundDogyaObj.SetActive(true);
							SoundDogyaObj.transform.DOPunchScale(new Vector3(1.0f,1.0f), 0.8f, 10, 1.0f).OnComplete(()=>{
								SoundDogyaObj.SetActive(false);
							});
							
							PlaySound.Play(BatCrashSound);
						});
						
						PlaySound.Stop();
					});
				}
			}
			
			
			// Incremented on every leg, including the one that starts the hit.
			girlCount++;
			
		});
		GirlAnimator.SetInteger("type", GIRL_ANGRY_BAT);
		
		PlaySound.Play(HaeBunSound);
	}
	
	public override void StartAction(params int[] param)
    {
        int actionIndex = param[0];
        int? SetItemIndex = null;
        int? CurrentItemVal = null;
        if(param.Length > 1)
        {
            SetItemIndex = param[1];
            CurrentItemVal = param[2];
        }
		
		
        if (CurrentItemVal == null)
        {
            if (actionIndex == 1)
            {
				Action1_NewsPaperObj.SetActive(false);
				
				int itemVal = 1;
				ItemDialogManager.OpenDialog(itemVal);
				ItemsManager.SetItem(itemVal);
				PlaySound.Play(GetItemSound);
				
            }else if (actionIndex == 2)
            {
                Action2_BatObj.SetActive(false);
				int itemVal = 2;
				ItemDialogManager.OpenDialog(itemVal);
				ItemsManager.SetItem(itemVal);
				PlaySound.Play(GetItemSound);
				
			}else if (actionIndex == 4)
            {
				
				// Uses the slot recorded by SetActionInView, not param, because this action comes
				// from the item view.
				GameObject becomeItemObj = ItemsObj.transform.Find("HaveItem"+selectedViewItemIndex).gameObject;
				
				int itemVal = 3;
				// The new item 3 takes the old slot's x position, and the returned index reopens
				// the view on it.
				int NewViewItemIndex = ItemsManager.SetItem(itemVal, (int)becomeItemObj.transform.localPosition.x);
				Destroy(becomeItemObj);
				OpenViewItem(NewViewItemIndex, itemVal);
				
				PlaySound.Play(ShinbunshiMarumeSound);
			}

			
        }else{
			
			// Only items 2 and 3 react here; other item values used on this action do nothing.
			if(actionIndex == 3)
			{
				if(CurrentItemVal == 2){
					
					// Touch is not re-enabled anywhere in this file, so both endings play out
					// without further input.
					UtilTouch.isEnabled = false;
					
					GameObject destroyItemObj = ItemsObj.transform.Find("HaveItem"+SetItemIndex.Value).gameObject;
					SlideLeftItem(destroyItemObj);
					Destroy(destroyItemObj);
					
					Action3_HaeZoneObj.SetActive(false);
					CrashTV();
				}
			}
			
			if(actionIndex == 3)
			{
				if(CurrentItemVal == 3){

					UtilTouch.isEnabled = false;
					
					GameObject destroyItemObj = ItemsObj.transform.Find("HaveItem"+SetItemIndex.Value).gameObject;
					
					SlideLeftItem(destroyItemObj);
					Destroy(destroyItemObj);
					
					Action3_HaeZoneObj.SetActive(false);
					KillHae();
					
				}
			}
			
		}

    }
	


	
    protected override void SetActionInView(int ItemIndex,int ItemVal)
    {
        HideActionInView();
		
		// Only item 1 (NewsPaper) gets the in-view action that leads to action 4.
		if(ItemVal == 1)
        {
			ActionInView4_MaruNewsPaperObj.GetComponent<ActionInViewManager>().SetPosition();
        }
		
        // Read later by StartAction action 4 to find the item's slot object.
        selectedViewItemIndex = ItemIndex;

    }
}
