/*
 * A clickable slot that plays its SlotClose curtain clip on mouse down and then passes its own
 * GameObject and index N to the assigned callback. Toggling its collider turns clicks on or off.
 */
using System;
using UnityEngine;
using DG.Tweening;
using I2.Loc;

public class CGLuckyTicketSlot : MonoBehaviour
{
	public Animation HideCurtainAnimation;
	public int N;

    public Action<GameObject, int> pressActionCallBack;

    void OnMouseDown()
    {
        HideCurtainAnimation.Play("SlotClose");
        if (pressActionCallBack != null)
        {
            pressActionCallBack(gameObject, N);
        }
    }

    public void SetEnabled(bool state)
    {
        GetComponent<Collider>().enabled = state;

    }

    /// <summary>
    /// Only the scale is restored, to a fixed uniform 2.59.
    /// </summary>
    public void Reset()
    {
        gameObject.transform.localScale = new Vector3(2.59f,2.59f,2.59f);
    }
}
