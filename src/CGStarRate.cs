/*
 * Reports its serialized index through pressAction when the pointer enters it. It recolours its
 * vertex colour, orange when active and grey when not.
 */
using UnityEngine;
using System;

public class CGStarRate : MonoBehaviour 
{
    [SerializeField]
    private int starInd;   
    
    [SerializeField]
    private SetVertexColor starColor;
    
    public Action<int> pressAction;
    
    public void OnMouseEnter()
    {
        if (pressAction != null)
        {
            // The pointer only has to enter the star, not click it, for the rating to change.
            pressAction(starInd);
        }
    }
    
    public void SetActive()
    {
        starColor.DeffaultColor = new Color(1, 0.28f, 0.02f);
        starColor.SetColor();
    }
    
    public void SetNotActive()
    {
        starColor.DeffaultColor = Color.gray;
        starColor.SetColor();
    }
}
