/*
 * Plays an iTween punch-scale animation on this GameObject, started in Start or by EnableiTween,
 * and restarted by the PunchStopped completion callback while m_loopPunchForever is true.
 * DisableiTween stops iTween on the object. SetDisabled toggles a UIButton's state and can add a
 * one-off punch.
 */
using UnityEngine;

public class ObjGUI : MonoBehaviour
{
	public bool m_removeButtonCollision = false;              
	/// <summary>
	/// Cleared only after a BoxCollider is found and destroyed, so removal happens once; with no
	/// collider the check repeats every frame.
	/// </summary>
	private bool m_lateInit = true;                           
	public bool m_punchScaleLoopOnStart = false;         
	public Vector3 m_hitPunchScale = new Vector3(0.4f,0.4f,0.4f); 
	public float m_hitPunchTransitionTime = 2.0f;           
	public string m_loopOption = "loop";                    
	public string m_easeType = "linear";                    
	public bool m_loopPunchForever = false;                   

	void Start()
	{
		if (m_punchScaleLoopOnStart)
		{
			iTween.PunchScale(gameObject, iTween.Hash( 
				"name", "punch",
				"amount", m_hitPunchScale, 
				"time", m_hitPunchTransitionTime,
				"looptype", m_loopOption,
				"easetype", m_easeType,
				"oncomplete", "PunchStopped"
				));
		}

	}

	void Update()
	{
		if (m_lateInit && m_removeButtonCollision)
		{
			if (GetComponent<BoxCollider>())
			{
				Destroy(GetComponent<BoxCollider>());
				m_lateInit = false;
			}
		}
	}

	/// <summary>
	/// Called by name through the "oncomplete" entry, so renaming it stops the repeat.
	/// </summary>
	private void PunchStopped()
	{
		if (m_loopPunchForever)
		{
			iTween.PunchScale(gameObject, iTween.Hash( 
				"name", "punch",
				"amount", m_hitPunchScale, 
				"time", m_hitPunchTransitionTime,
				"looptype", m_loopOption,
				"easetype", m_easeType,
				"oncomplete", "PunchStopped"
				));
		}
	}

	public void SetDisabled(bool a_disabled, bool a_punchScale = false, bool a_punchPosition = false)
	{
		if (GetComponent<UIButton>())
		{
			if (a_disabled)
			{
				GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			else
			{
				GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
		}

		if (a_punchScale)
		{
			// This overload passes no loop, ease or oncomplete settings, so PunchStopped is not
			// called afterwards.
			iTween.PunchScale(gameObject, m_hitPunchScale, m_hitPunchTransitionTime);
		}
	}

	public void EnableiTween(bool a_loopPunchForever)
	{
		m_loopPunchForever = a_loopPunchForever;
		
		iTween.PunchScale(gameObject, iTween.Hash( 
			"name", "punch",
			"amount", m_hitPunchScale, 
			"time", m_hitPunchTransitionTime,
			"looptype", m_loopOption,
			"easetype", m_easeType,
			"oncomplete", "PunchStopped"
			));
	}
	
	public void DisableiTween()
	{
		iTween.Stop(gameObject);
	}
	
}
