/*
 * Draws bullet wounds on a forearm sprite and records them for this body part. Start replays
 * recorded wounds whose bodyType matches this part, without effects. Shooted takes blood, turns
 * the bullet's hit point into an angle around the limb, and picks one of two wound kinds by angle
 * band and side. It then draws the wound through AddWound and appends a Wound entry to woundList.
 * AddWound adds a new child sprite on every call and mirrors its placement for the Player side;
 * only live hits play blood and, in knife levels, attach a knife.
 */
using UnityEngine;

public class ForearmComponent : BodyComponent
{
    /// <summary>
    /// 第一种伤口
    /// </summary>
    Sprite bloodLimb2;
    /// <summary>
    /// 第一种伤口的右边界
    /// </summary>
	private float wound2_down;
    /// <summary>
    /// 第一种伤口的左边界
    /// </summary>
	private float wound2_up = 180f;
    /// <summary>
    /// 第一种伤口的位置
    /// </summary>
	private Vector3 wound2_position = new Vector3(-0.043f, 0.030f, 0f);
    /// <summary>
    /// 第一种伤口的旋转角度
    /// </summary>
    private Vector3 wound2_rotation = new Vector3(0f, 0f, 8.4f);

    /// <summary>
    /// 第二种伤口的左边界
    /// </summary>
    private float wound4_up = 360f;
    /// <summary>
    /// 第二种伤口的右边界
    /// </summary>
    private float wound4_down = 180f;
    /// <summary>
    /// 第二种伤口的位置
    /// </summary>
    private Vector3 wound4_position = new Vector3(0.024f, 0.024f, 0f);
    /// <summary>
    /// 第二种伤口的旋转角度
    /// </summary>
    private Vector3 wound4_rotation = new Vector3(0f, 0f, 353.4f);

    // Use this for initialization
    void Start()
    {
        // bloodLimb2 has to be read before wounds are replayed, because AddWound puts it on every
        // wound sprite.
        bloodLimb2 = DataCenter.Instance.bloodLimb2;
        InitWoundList();
        for(int i=0; i<this.woundList.Count; i++)
        {
            Wound _wound = this.woundList[i];
            // woundLevel is cast straight to ForearmWound, so a stored 0 means Front2 and a stored
            // 1 means Back2.
            if(_wound.bodyType == this.bodyType)
            {
                this.AddWound((ForearmWound)_wound.woundLevel, false, 0f);
            }
        }
    }

    public override void Shooted(Transform bulletTransform)
    {
        playerController.BloodCount -= Utility.BloodForearmShoot;
        Vector3 wv = this.transform.InverseTransformPoint(bulletTransform.GetComponent<Bullet>().GetBulletHitPosition());
        // The z Euler angle of the rotation from local up to the hit point runs from 0 up to 360
        // counterclockwise; a hit at local (-1, 0) gives 90, and one at (1, 0) gives 270.
        float angle = Quaternion.FromToRotation(Vector3.up, wv).eulerAngles.z;

        // Front2 is the fallback for an angle that lands in neither band, such as exactly 0.
        ForearmWound _wound = ForearmWound.Front2;
        // The bands are (0, 180] and (180, 360], and which wound kind each band gives is swapped
        // between Enemy and Player.
        if (angle <= wound2_up  && angle > wound2_down)
        {
            if(playerController.playerType == PlayerType.Enemy)
            {
                _wound = ForearmWound.Front2;
            }
            else
            {
                _wound = ForearmWound.Back2;
            }
        }else if (angle <= wound4_up && angle > wound4_down)
        {
            if(playerController.playerType == PlayerType.Enemy)
            {
                _wound = ForearmWound.Back2;
            }
            else
            {
                _wound = ForearmWound.Front2;
            }
        }
        this.AddWound(_wound, true, angle);
        // The record keeps the int value of the wound kind so Start can rebuild the same wound
        // later.
        Wound _newWound = new Wound();
        _newWound.bodyType = this.bodyType;
        _newWound.weapentype = WeapenType.Bullet;
        _newWound.woundLevel = (int)_wound;
        this.woundList.Add(_newWound);
    }

    private void AddWound(ForearmWound tw, bool hasEffect, float angle = 0)
    {
        Vector3 position = Vector3.zero;
        Sprite bloodType = null;
        Vector3 rotation = Vector3.zero;
        bool flipX = false;
        // Enemy wounds start flipped, and Back2 then toggles the flip, so a Back2 wound on an
        // Enemy ends up unflipped.
        if(playerController.playerType == PlayerType.Enemy)
        {
            flipX = true;
        }

        bool isBack = false;

        switch (tw)
        {
            case ForearmWound.Front2:
                position = wound2_position;
                bloodType = bloodLimb2;
                rotation = wound2_rotation;
               
                break;
            case ForearmWound.Back2:
                position = wound4_position;
                bloodType = bloodLimb2;
                rotation = wound4_rotation;
                flipX = !flipX;
                isBack = true;

                break;
        }


        // Player wounds mirror the stored placement: Front2's (-0.043, 0.030) with 8.4 degrees
        // becomes (0.043, 0.030) with -8.4 degrees.
        if (playerController.playerType == PlayerType.Player)
        {
           
            position = new Vector3(-position.x, position.y, position.z);
            
            rotation = new Vector3(rotation.x, rotation.y, -rotation.z);

        }
       
        GameObject go = new GameObject();
        go.transform.SetParent(this.transform);
        go.transform.localPosition = position;
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.Euler(rotation);

        SpriteRenderer gosr = go.AddComponent<SpriteRenderer>();
        gosr.sprite = bloodType;
        // One above the limb's sorting order, so the wound draws over the limb.
        gosr.sortingOrder = this.spriteRenderer.sortingOrder + 1;

        gosr.flipX = flipX;
        if (hasEffect)
        {
            // The effect sits at the wound's world position, using the placement after any Player
            // mirroring.
            Vector3 effectPosition = this.transform.TransformPoint(position);
            EffectManager.Instance.PlayShootEffect(EffectManager.EffectType.BodyShootBlood, effectPosition, Quaternion.Euler(new Vector3(angle-180f, 90f, 0f)));

            // This is reached only on live hits, so wounds replayed in Start never add knives.
            if (playerController.playerType == PlayerType.Player)
            {
                if (MainGameUIManager.Instance.LevelType == LevelType.ShootTheKnife)
                {
                    playerController.AddKnife(go.transform, gosr.sortingOrder, isBack);
                }
            }
        }
    }

    /// <summary>
    /// The int values of these members are what gets saved in woundLevel; reordering them would
    /// change how saved wounds are read back.
    /// </summary>
    private enum ForearmWound
    {
        Front2,
        Back2,
    }
}
