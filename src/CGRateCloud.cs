/*
 * Clears the cached Animator's ShowQuote flag when StartIdle is called.
 */
using UnityEngine;

public class CGRateCloud : MonoBehaviour
{
	Animator animator;

	void Awake()
	{
		animator = GetComponent<Animator>();
	}
	
	public void StartIdle()
	{
		animator.SetBool("ShowQuote", false);
	}
}
