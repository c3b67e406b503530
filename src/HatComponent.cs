/*
 * Shows the hat marked in use in the shop's hat list. FirstSet makes hatId the only hat in use,
 * sets ownCount to 1 when it turns that hat on, and saves only entries whose flag changed.
 * RefreshSprite then loads the sprite by list position.
 */
using UnityEngine;

public class HatComponent : BodyComponent
{
    public int hatId;
    [HideInInspector]
    public bool isChoseCharactor;

    // Use this for initialization
    void Start()
    {
        if(isChoseCharactor == false)
        {
            RefreshSprite();
        }
        
    }

    public void FirstSet()
    {
        var list = DataCenter.Instance.CurrentShop.hatList;
        for(int i=0; i<list.Count; i++)
        {
            Hat item = list[i];
            if(i==this.hatId)
            {
                if(item.inuse == 0)
                {
                    item.inuse = 1;
                    item.ownCount = 1;
                    item.SaveToDatabase();
                }
            }
            else
            {
                if(item.inuse == 1)
                {
                    item.inuse = 0;
                    item.SaveToDatabase();
                }
            }
        }
    }
    

	public void RefreshSprite()
    {
        var list = DataCenter.Instance.CurrentShop.hatList;
        for (int i = 0; i < list.Count; i++)
        {
            // With several hats marked in use, the last one loaded stays on the renderer; with
            // none, the sprite is left unchanged.
            if (list[i].inuse == 1)
            {
                Sprite sp = Resources.Load<Sprite>("shop/item/hat" + i);
                spriteRenderer.sprite = sp;
            }
        }
    }
}
