/*
 * Copies Unity's TouchPhase values and adds None as 99, a value outside those phases.
 */
using UnityEngine;
using UnityEngine.UI;

public enum TouchInfo
{
    Began = (int)TouchPhase.Began,
    Moved = (int)TouchPhase.Moved,
    Stationary = (int)TouchPhase.Stationary,
    Ended = (int)TouchPhase.Ended,
    Canceled = (int)TouchPhase.Canceled,

    None = 99
}
