using UnityEngine;

/// <summary>
/// Stage with no stage-specific setup, stage-up action or in-view behaviour; every override is left
/// empty.
/// </summary>
public class zz_Stage002 : StageManager {

	// Use this for initialization
	void Start () {
	
	}

    protected override void SetStageIndividual()
    {
    }

    /// <summary>
    /// ステージアップ演出
    /// </summary>
    public override void StartAction (params int[] param)
    {
    }

    /// <summary>
    /// クリア前後での挙動
    /// </summary>
    protected override void SetActionInView (int ItemIndex, int ItemVal)
    {
    }
}
