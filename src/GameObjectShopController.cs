using UnityEngine;

// A model shown in the shop: idle clips on its Animation, vertex colours by product state, and the
// pigs on board.
public class GameObjectShopController : MonoBehaviour {

	public VanDammeNodeController vanDammeNodeController;

	public SetVertexColor[] vertexColorSetters;
	public Color[] startVertexColors;
	public PigsController[] pigsControllers;

	protected GMProductInfo pInfo;

	AnimationClip[] idleClips;
	AnimationClip idleFreezeClip;

	// The Animation must already be on this object.
	public void Init(AnimationClip[] idleClips, AnimationClip idleFreezeClip, GMProductInfo pInfo)
	{
		this.idleClips = idleClips;
		this.idleFreezeClip = idleFreezeClip;
		this.pInfo = pInfo;
		Animation anim = GetComponent<Animation>();
		foreach (AnimationClip clip in idleClips)
		{
			anim.AddClip(clip, clip.name);
		}
		anim.AddClip(idleFreezeClip, idleFreezeClip.name);
	}

	public void SetColored()
	{
		for (int i = 0; i < vertexColorSetters.Length; i++)
		{
			SetColor(i, startVertexColors[i]);
		}
	}

	public void SetGray()
	{
		for (int i = 0; i < vertexColorSetters.Length; i++)
		{
			SetColor(i, Color.gray);
		}
	}

	public void SetBlack()
	{
		for (int i = 0; i < vertexColorSetters.Length; i++)
		{
			SetColor(i, Color.black);
		}
	}

	void SetColor(int i, Color color)
	{
		vertexColorSetters[i].DeffaultColor = color;
		vertexColorSetters[i].SetColor();
	}

	// Plays idle clip n from its start and sets the pigs moving.
	public void IdleMoves(int n)
	{
		Animation anim = GetComponent<Animation>();
		anim.Rewind(idleClips[n].name);
		anim.Play(idleClips[n].name);
		foreach (PigsController pigs in pigsControllers)
		{
			pigs.BeginAnimation();
		}
	}

	// The still pose.
	public void Idle()
	{
		GetComponent<Animation>().Play(idleFreezeClip.name);
	}
}
