/*
 * Declares an empty stage manager subclass with no stage-specific behaviour.
 */
using UnityEngine;

public class Stage011 : StageManager {

	public Stage011(){
	
	}

}
