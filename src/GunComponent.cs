/*
 * Shows the gun sprite and passes the gun's data to the parent ArmController. For the Player side,
 * the gun marked in use in the shop list is shown. Other sides use the gun chosen by the current
 * enemy difficulty. FirstSet makes gunId the only gun in use and saves the entries it changes.
 */
using UnityEngine;

public class GunComponent : BodyComponent
{
    public int gunId;

    public bool isChoseCharactor;

    // Use this for initialization
    void Start ()
    {
        // The sprite is set on Start unless this component is marked for character choosing.
        if(isChoseCharactor == false)
        {
            RefreshSprite();
        }
        
    }

    public void FirstSet()
    {
        var list = DataCenter.Instance.CurrentShop.gunList;
        for(int i=0; i<list.Count; i++)
        {
            Gun item = list[i];
            // gunId is a list position, and only entries whose inuse flag changes are saved.
            if(i==this.gunId)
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

    /// <summary>
    /// 刷新图片
    /// </summary>
    public void RefreshSprite()
    {
        
        var list = DataCenter.Instance.CurrentShop.gunList;
        Gun _gun = null;
        if (playerController.playerType == PlayerType.Player)
        {
            for (int i = 0; i < list.Count; i++)
            {
                _gun = list[i];
                // If several guns are marked in use, each one is applied in turn, and the last one
                // in the list is what stays shown and set.
                if (_gun.inuse == 1)
                {
                    Sprite sp = Resources.Load<Sprite>("shop/item/gun" + i);
                    spriteRenderer.sprite = sp;
                    ArmController armController = GetComponentInParent<ArmController>();
                    armController.SetGunDetail(_gun);
                }
            }
        }
        else
        {
            EnemyDifficulty ed = DataCenter.Instance.CurrentDifficulty;
            // With no current difficulty, neither the sprite nor the arm's gun details change.
            if (ed != null)
            {
                // Here the list is indexed by ed.gunId, and the sprite path below is built from
                // the gun's id field.
                _gun = list[ed.gunId];
                ArmController armController = GetComponentInParent<ArmController>();
                armController.SetGunDetail(_gun);
                Sprite sp = Resources.Load<Sprite>("shop/item/gun" + _gun.id);
                spriteRenderer.sprite = sp;
            }
        }
    }
}
