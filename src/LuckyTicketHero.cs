/*
 * Drives a lucky-ticket hero through legacy Animation clips: idle, selected, not selected, hide
 * and unload. After each idle run it picks idle3 or idle4 at random. Its child controller is found
 * lazily, and selecting the hero also starts every child PigsController.
 */
using UnityEngine;

public class LuckyTicketHero : MonoBehaviour
{
    bool selected;
    public ParticleSystem showParticles;

	PureVanDammeController vanDammeController;

    /// <summary>
    /// The child is searched for on first access and then cached. If none exists the getter returns
    /// null each time, and callers check for that.
    /// </summary>
    PureVanDammeController VanDammeController
    {
        get {
            if (vanDammeController == null)
            {
                vanDammeController = GetComponentInChildren<PureVanDammeController>();
            }
            return vanDammeController;
        }
    }


    public void StartIdle()
    {
        // Rewinding before playing restarts the clip from its first frame even if it is already
        // playing.
        gameObject.GetComponent<Animation>().Rewind("idle1");
        gameObject.GetComponent<Animation>().Play("idle1");
    }

    string getRandIdleClipName()
    {
        // The draw is a 50/50 split: values below 0.5 pick idle3, otherwise idle4.
        float rand = UnityEngine.Random.Range(0f, 1f);

        if (rand < 0.5f)
        {
            return "idle3";
        }
        return "idle4";
    }

	public void idleAnimFinished()
	{
		string randClip = getRandIdleClipName();
		gameObject.GetComponent<Animation>().Rewind(randClip);
		gameObject.GetComponent<Animation>().Play(randClip);
	}
	
    public void ShowNotSelected()
    {
        gameObject.GetComponent<Animation>().Play("ShowNotSelected");
        if (VanDammeController != null)
        {
			// The child is moved back to the hero's origin so the shown clip starts from a known
			// position.
			VanDammeController.gameObject.transform.localPosition = Vector3.zero;
        }
        selected = false;
    }

    public void ShowSelected()
    {
        gameObject.GetComponent<Animation>().Play("ShowSelected");
        if (VanDammeController != null)
        {
			VanDammeController.gameObject.transform.localPosition = Vector3.zero;
        }
        PigsController[] pigs = gameObject.GetComponentsInChildren<PigsController>();
        for (int i = 0; i < pigs.Length; i++)
        {
            pigs[i].BeginAnimation();
        }
        selected = true;
    }

    public void Hide()
    {
        gameObject.GetComponent<Animation>().Play("HideItemContent");
    }

    public void Unload()
    {
        gameObject.GetComponent<Animation>().Stop();
        // The clip is stopped first and the object is destroyed immediately rather than at the end
        // of the frame.
        DestroyImmediate(gameObject);
    }
}
