/*
 * Reports the primary touch as a TouchInfo phase and its screen position. In the editor it reads
 * the mouse, and on a device it reads the first touch. GetTouch returns None while isEnabled is
 * false or a dialog has set isDialogView.
 */
using UnityEngine;

public static class UtilTouch
{
	public static bool isEnabled = false;
	public static bool isDialogView = false;
	static Vector3 TouchPosition = Vector3.zero;

	public static TouchInfo GetTouch()
	{	
		if (isEnabled == false || isDialogView == true) {
			return TouchInfo.None;
		}

		if (UnityEngine.Application.isEditor) {
			return (Input.GetMouseButtonDown(0))	// マウスが押された
				? TouchInfo.Began
					: (Input.GetMouseButton(0))		// マウスが押されている
					? TouchInfo.Moved
					: (Input.GetMouseButtonUp(0))	// マウスが離された
					? TouchInfo.Ended
					: TouchInfo.None;
		} else {
			// The touch phase is cast directly to TouchInfo, so the two enums are matched by
			// numeric value.
			return (Input.touchCount > 0)
					? (TouchInfo)Input.GetTouch(0).phase
					: TouchInfo.None;
		}
	}

	/**
	 * タッチしている位置
	 */
	public static Vector3 GetTouchPosition()
	{
		// スマフォ以外の場合
		if (UnityEngine.Application.isEditor) {
			// In the editor the position is zero whenever GetTouch reports nothing, including
			// while input is disabled. The device branch returns the touch position without
			// checking either flag.
			return (GetTouch() != TouchInfo.None)
					? Input.mousePosition
						: Vector3.zero;
		} else if (Input.touchCount > 0) {
			// スマフォの場合
			Touch TouchObj = Input.GetTouch(0);
			TouchPosition.x = TouchObj.position.x;
			TouchPosition.y = TouchObj.position.y;

			return TouchPosition;
		} else {
			return Vector3.zero;
		}
	}
}
