/*
 * Runs one stage in which the cat repeatedly jumps from its Cat@Keeper animation state, and the
 * result comes from KamikuzuScript.isKamikuzuSuccess. StartAction turns taps into the girl's throw
 * (KamikuzuScript.Slow), the pot and DaiObj slide that enables the fish cookie's collider, and
 * picking up item 1. Using item 1 on action 4 makes the cat eat and stop jumping. Update polls
 * KamikuzuScript every frame and, on a result, stops itself through isUpdateStop and schedules
 * success or the mother's entrance and failure. SetStageIndividual must run first, because it
 * fetches the animators and KamikuzuScript.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/// <summary>
/// GomibakoShot.
/// </summary>
public class GomibakoShot : StageManager
{
	[SerializeField]	GameObject CatObj;
	Animator CatAnimator; 
	AnimatorStateInfo CatAnimatorStateInfo; 
	
	[SerializeField]	GameObject GirlObj;
	Animator GirlAnimator; 
	AnimatorStateInfo GirlAnimatorStateInfo; 
	
	[SerializeField]	GameObject MotherObj;
	
	[SerializeField]	GameObject KamikuzuObj;
	KamikuzuScript KamikuzuScript;
	
	[SerializeField]	GameObject Action1_GirlSlowBallObj;
	[SerializeField]	GameObject TapMesObj;
	
	[SerializeField]	GameObject PotObj;
	[SerializeField]	GameObject DaiObj;
	[SerializeField]	GameObject Action2_PotMove_Obj;
	[SerializeField]	GameObject Action3_FishCookie_Obj;
	BoxCollider2D FishCookieColl;
	
	/// <summary>
	/// Kept so Update can stop the looping fade early. Kill(false) skips OnComplete, so Update also
	/// hides TapMesObj itself.
	/// </summary>
	Tweener TapMesTween;
	
	Sequence CatJumpSequence;
    /// <summary>
    /// Jump tuning: 0.8s per jump and 2.8 units high. The jump starts once Cat@Keeper's
    /// normalizedTime reaches 2.0, which is after two full plays of that clip.
    /// </summary>
    float catJumpTime = 0.8f;
	float catJumpY = 2.8f;
	float catJumpNormalizedTime = 2.0f;
	Vector3 CatDefLocalPos;
	
	float PotMoveX = -1f;
	
	/// <summary>
	/// Values written to each Animator's "type" integer to select a state.
	/// </summary>
	public const int GIRL_IDLE = 0;
    const int GIRL_SlOW = 1;
    const int GIRL_GAAN = 2;
    const int GIRL_PEACE = 3;
	
    const int CAT_IDLE_KEEPER = 0;
    const int CAT_JUMP = 1;
    const int CAT_GAAN = 2;
    const int CAT_SIT = 3;
	const int CAT_EAT_COOKIE = 4;
	
	[SerializeField] AudioClip GomiSlowSound;
	[SerializeField] AudioClip CatJumpSound;
	[SerializeField] AudioClip CatEatSound;
	[SerializeField] AudioClip PutSound;
	
	/// <summary>
	/// Cleared for good once the cat eats the cookie, so no further jumps start.
	/// </summary>
	bool isCatJump = true;
	
	
	// Use this for initialization
	protected override void Awake () {
		base.Awake();
	}

    // Update is called once per frame
    void Update() {
        // Nothing runs after a result has been handled, or while Time.timeScale is below 1.
        if (isUpdateStop || Time.timeScale < 1) return;
        
		if(KamikuzuScript.isKamikuzuSuccess == true)
		{
			isUpdateStop = true;
			CatJumpSequence.Kill(false);
			// DOLocalJump moves the transform, so a jump killed mid-air would leave the cat off
			// its spot.
			CatObj.transform.localPosition = CatDefLocalPos;
			CatAnimatorStateInfo = CatAnimator.GetCurrentAnimatorStateInfo(0);
			// Leaves the eating animation alone if item 1 has already been used.
			if(!CatAnimatorStateInfo.IsName("Cat@EatCookie"))CatAnimator.SetInteger("type", CAT_SIT);
			GirlAnimator.SetInteger("type", GIRL_PEACE);
			
			TapMesTween.Kill(false);
			TapMesObj.SetActive(false);
			

			// The success result fires 1.5s after the outcome is detected.
			DOTween.Sequence().AppendInterval(1.5f).AppendCallback(() =>
			{
				SuccessGameManager.DoSuccess(2);
			});
			
			// The jump check below must not start a new jump from the snapped-back cat.
			return;
		}else if(KamikuzuScript.isKamikuzuSuccess == false)
		{
			
			
			isUpdateStop = true;
			CatJumpSequence.Kill(false);
			CatObj.transform.localPosition = CatDefLocalPos;
			
			
            // Failure timing: 1s to the GAAN poses, another 1s delay plus 0.5s for MotherObj to
            // reach x 0.6, then 1s more, so DoFailed(1) fires about 3.5s after detection.
            DOTween.Sequence().AppendInterval(1f).AppendCallback(()=> {
				
				CatAnimator.SetInteger("type", CAT_GAAN);
				GirlAnimator.SetInteger("type", GIRL_GAAN);
				TapMesTween.Kill(false);
				TapMesObj.SetActive(false);
				
				
				MotherObj.SetActive(true);
				MotherObj.transform.DOLocalMoveX(0.6f, 0.5f).SetDelay(1f).OnComplete(() =>
				{
					
					DOTween.Sequence().AppendInterval(1f).AppendCallback(()=> {
						FailedGameManager.DoFailed(1);
					});
					
				});
            });
			return;
		}
		
		
		
		
		// Code from here runs only while isKamikuzuSuccess matches neither branch above. At a
		// kamikuzuCount of 2, jumps start as soon as Cat@Keeper is entered and take 0.6s. The > 0
		// test makes this a one-time switch.
		if(KamikuzuScript.kamikuzuCount == 2 && catJumpNormalizedTime > 0)
		{
			catJumpNormalizedTime = 0;
			catJumpTime = 0.6f;
		}
		
		CatAnimatorStateInfo = CatAnimator.GetCurrentAnimatorStateInfo(0);
        // This fires only while the animator is in Cat@Keeper, so setting CAT_JUMP stops it from
        // firing again until the cat is back in idle.
        if (isCatJump && CatAnimatorStateInfo.IsName("Cat@Keeper") && CatAnimatorStateInfo.normalizedTime >= catJumpNormalizedTime)
        {
			CatAnimator.SetInteger("type", CAT_JUMP);
			// The target is the cat's own position, so the cat lands where it took off after one
			// linear arc of catJumpY height.
			CatJumpSequence = CatObj.transform.DOLocalJump(new Vector3(CatObj.transform.localPosition.x,CatObj.transform.localPosition.y,CatObj.transform.localPosition.z), catJumpY, 1, catJumpTime).SetEase(Ease.Linear).OnComplete(() =>
            {
                CatAnimator.SetInteger("type", CAT_IDLE_KEEPER);
            });
			PlaySound.Play(CatJumpSound);
			
        }
        
    }
	
	protected override void SetStageIndividual()
	{
		
		// Set ahead of the base call.
		stageWidth	= MOVE_STAGE_X;
		
		HintManager.SetHintContentButtonPos(1);
		base.SetStageIndividual();
		
		CatAnimator = CatObj.GetComponent<Animator>();
		GirlAnimator = GirlObj.GetComponent<Animator>();
		KamikuzuScript = KamikuzuObj.GetComponent<KamikuzuScript>();
		// Captured once here, as the spot every killed jump snaps back to.
		CatDefLocalPos = CatObj.transform.localPosition;
		
		KamikuzuScript.SetStageIndividual();
		
		FishCookieColl = Action3_FishCookie_Obj.GetComponent<BoxCollider2D>();
		
	}
	
	protected override void SetStageIndividualMissionAfter()
	{
		TapMesObj.SetActive(true);
		// Fades to 0 over 0.6s, restarting 12 times, so about 7.2s in all, then hides the message.
		TapMesTween = TapMesObj.GetComponent<SpriteRenderer>().DOFade(0f, 0.6f).SetEase(Ease.InOutExpo).SetLoops(12,LoopType.Restart).OnComplete(() => {

		TapMesObj.SetActive(false);

	});
	}
	
	public override void StartAction(params int[] param)
    {
        // Format: param[0] is the action. If more values follow, param[1] is the inventory slot
        // and param[2] is the item value, so param must then hold at least three entries.
        int actionIndex = param[0];
        int? SetItemIndex = null;
        int? CurrentItemVal = null;
        if(param.Length > 1)
        {
            SetItemIndex = param[1];
            CurrentItemVal = param[2];
        }
		
        // A null item value means a plain tap, not the use of an item.
        if (CurrentItemVal == null)
        {
            if (actionIndex == 1)
            {
				UtilTouch.isEnabled = false;
				GirlAnimator.SetInteger("type", GIRL_SlOW);
				// Returns the girl to idle 1s after the throw starts.
				DOTween.Sequence().AppendInterval(1f).AppendCallback(()=>{
					GirlAnimator.SetInteger("type", GIRL_IDLE);
				});
				
				KamikuzuScript.Slow();
				PlaySound.Play(GomiSlowSound);
				
			}else if (actionIndex == 2)
            {
				UtilTouch.isEnabled = false;
				Action2_PotMove_Obj.SetActive(false);
				// Both objects shift by PotMoveX (-1) over 0.5s. The cookie's collider and touch
				// input come back only when the pot arrives, so the cookie cannot be tapped
				// mid-move.
				PotObj.transform.DOLocalMoveX(PotObj.transform.localPosition.x + PotMoveX, 0.5f).OnComplete(()=>{
					
					FishCookieColl.enabled = true;
					UtilTouch.isEnabled = true;
				});
				DaiObj.transform.DOLocalMoveX(DaiObj.transform.localPosition.x + PotMoveX, 0.5f);
				PlaySound.Play(PutSound);
				
			}else if (actionIndex == 3)
            {
				Action3_FishCookie_Obj.SetActive(false);
				int itemVal = 1;
				ItemDialogManager.OpenDialog(itemVal);
				ItemsManager.SetItem(itemVal);
				PlaySound.Play(GetItemSound);
				
            }
			
			
			
		}else if (actionIndex == 4){
			
			if(CurrentItemVal == 1){
				
				isCatJump = false;
				CatJumpSequence.Kill(false);
				CatObj.transform.localPosition = CatDefLocalPos;
				CatAnimator.SetInteger("type", CAT_EAT_COOKIE);
				
				// The slot object is found by the name "HaveItem" plus its slot index.
				// SlideLeftItem runs before Destroy, which Unity defers to the end of the frame.
				GameObject destroyItemObj = ItemsObj.transform.Find("HaveItem"+SetItemIndex.Value).gameObject;
				SlideLeftItem(destroyItemObj);
				Destroy(destroyItemObj);
				
				PlaySound.Play(CatEatSound);
			}
		}
		
		

    }
	


	
    protected override void SetActionInView(int ItemIndex,int ItemVal)
    {
        // Only records the viewed slot; no item shows an extra action in this stage.
        HideActionInView();
		
        selectedViewItemIndex = ItemIndex;

    }
	
}
