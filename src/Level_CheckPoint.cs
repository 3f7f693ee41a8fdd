/*
 * Tracks one checkpoint's goal. Kills and arrests reported to it are compared with their targets
 * according to CompleteOn. For CheckPointCompleted, entry into the trigger by an object whose tag
 * contains "Player" completes it instead. Completion happens once. After WaitBeforeCompletion
 * seconds it sends OnCheckPointComplete up the hierarchy and invokes its own event. Enabling and
 * disabling the object, as Level does when it moves between checkpoints, raise the START and END
 * events.
 */
using UnityEngine;

public class Level_CheckPoint : MonoBehaviour {

    public CheckPointStatus Status;
    public Reason CompleteOn;
    public int ArrestToComplete;
    public int KillsToComplete;
    public int WaitBeforeCompletion;

    [Space(10)]
    public UnityEngine.Events.UnityEvent OnCheckPointComplete;
    public UnityEngine.Events.UnityEvent OnCheckPointSTART;
    public UnityEngine.Events.UnityEvent OnCheckPointEND;

    public int kills;
    private int arrests;
    void OnEnable()
    {
    	if(OnCheckPointSTART != null)
    	    OnCheckPointSTART.Invoke();
    }
    void OnDisable()
    {
    	if(OnCheckPointEND != null)
    	    OnCheckPointEND.Invoke();
    }
    
    public void CheckPointComplete()
    {
   	// Only an Idle checkpoint completes, so repeated calls send the message once.
   	if(Status == CheckPointStatus.Idle)
   	{
   		Status = CheckPointStatus.Completed;
   		Invoke("SendCompleteMSG", WaitBeforeCompletion);
   	}
    }

    void SendCompleteMSG()
    {
    	// DontRequireReceiver avoids an error when no parent defines the method.
    	gameObject.SendMessageUpwards("OnCheckPointComplete", SendMessageOptions.DontRequireReceiver);
    	if(OnCheckPointComplete != null)
    	    OnCheckPointComplete.Invoke();
    }

    public void KillInCheckPoint()
    {
    	// Kills are counted under every CompleteOn value but trigger completion only for Kill and
    	// Kill_Capture.
    	kills++;
    	if(CompleteOn == Reason.Kill)
	{
		if(kills >= KillsToComplete)
			CheckPointComplete();
	}
	else if(CompleteOn == Reason.Kill_Capture)
	{
		if(kills >= KillsToComplete && arrests >= ArrestToComplete)
			CheckPointComplete();
	}
    }

    public void ArrestInCheckPoint()
    {
    	arrests++;
    	if(CompleteOn == Reason.Capture)
	{
		if(arrests >= ArrestToComplete)
			CheckPointComplete();
	}
	else if(CompleteOn == Reason.Kill_Capture)
	{
		if(kills >= KillsToComplete && arrests >= ArrestToComplete)
			CheckPointComplete();
	}
    }
    void OnTriggerEnter(Collider other)
    {
	// Only CheckPointCompleted checkpoints complete by entry; OnTriggerEnter needs a trigger
	// collider on this object.
	if(CompleteOn != Reason.CheckPointCompleted)
		return;

    	// Contains matches any tag that includes "Player", not only an exact match.
    	if(other.tag.Contains("Player"))
    	{
    		CheckPointComplete();
    	}
    }
}
