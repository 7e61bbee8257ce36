// Stand-in for the EZ GUI plug-in's button control and pointer info: a button keeps its state.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }
	public CONTROL_STATE controlState;
	public void SetControlState(CONTROL_STATE state) { controlState = state; }
}

public struct POINTER_INFO { }
