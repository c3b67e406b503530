/*
 * Draws blood wounds on an upper-arm body part, both when a bullet hits it and when it starts with
 * wounds already recorded. Shooted turns the bullet's hit point into an angle around the limb and
 * maps it to one of four wound slots. It draws that slot through AddWound with a blood effect and
 * appends a Wound record to woundList. Start reads the two blood sprites, then replays each
 * recorded wound of this body type through AddWound without effects, so earlier wounds are drawn
 * again.
 */
using UnityEngine;

public class BigarmComponent : BodyComponent {

    private Sprite bloodLimb1;
    private Sprite bloodLimb2;

    /// <summary>
    /// Each wound slot owns an angle band (down, up] in degrees around the limb, plus a local
    /// position and rotation for its sprite; together the four bands cover (0, 360].
    /// </summary>
    private float wound1_down = 0;
    private float wound1_up = 100;
    private Vector3 wound1_position = new Vector3(-0.009f, 0.097f, 0);
    private Vector3 wound1_rotation = new Vector3(0, 0, 0);

    private float wound2_up = 180;
    private float wound2_down = 100;
    private Vector3 wound2_position = new Vector3(-0.058f, -0.020f, 0);
    private Vector3 wound2_rotation = new Vector3(0, 0, 10.3f);

    private float wound3_up = 360;
    private float wound3_down = 260;
    private Vector3 wound3_position = new Vector3(0.005f, 0.082f, 0);
    private Vector3 wound3_rotation = new Vector3(0, 0, 354.24f);

    private float wound4_up = 260;
    private float wound4_down = 180;
    private Vector3 wound4_position = new Vector3(0.058f, -0.070f, 0);
    private Vector3 wound4_rotation = new Vector3(0, 0, 353.4f);

    /// <summary>
    /// Values are stored as Wound.woundLevel and cast back in Start, so their order must stay fixed
    /// for recorded wounds to map to the same slot.
    /// </summary>
    enum BigArmWound
    {
        Front1,
        Front2,
        Back1,
        Back2
    }

    // Use this for initialization
    void Start () {
        // The sprites must be read before the replay below, since AddWound draws with them.
        bloodLimb1 = DataCenter.Instance.bloodLimb1;
        bloodLimb2 = DataCenter.Instance.bloodLimb2;

        InitWoundList();
        for (int i = 0; i < woundList.Count; i++)
        {
            Wound w = woundList[i];
            if (w.bodyType == bodyType)
            {
                // Replayed wounds pass no effect flag, so no blood burst or knife is added for
                // them.
                AddWound((BigArmWound)(w.woundLevel));
            }
        }
    }

    public override void Shooted(Transform bulletTransform)
    {
        if (playerController.playerType == PlayerType.Enemy)
        {
            playerController.AddCoinAndXp(Utility.BigarmShootAward, transform.position);
        }
        playerController.BloodCount -= Utility.BloodBigarmShoot;
        Vector3 localHitPosition = transform.InverseTransformPoint(bulletTransform.GetComponent<Bullet>().GetBulletHitPosition());
        // The z Euler angle of the rotation from local up to the hit point gives the hit's
        // direction around the limb, from 0 to under 360 counterclockwise; a hit straight to local
        // left gives 90, which falls in the first band.
        float angle = Quaternion.FromToRotation(Vector3.up, localHitPosition).eulerAngles.z;
        // An angle of exactly 0 matches no band and keeps this default.
        BigArmWound tw = BigArmWound.Front1;
        // Enemy and player get swapped front and back slots for the same band; an angle of 90
        // gives Front1 for an enemy and Back1 for a player.
        if (angle <= wound1_up && angle > wound1_down)
        {
            if (playerController.playerType == PlayerType.Enemy)
            {
                tw = BigArmWound.Front1;
            }
            else
            {
                tw = BigArmWound.Back1;
            }
        }
        else if (angle <= wound2_up && angle > wound2_down)
        {
            if (playerController.playerType == PlayerType.Enemy)
            {
                tw = BigArmWound.Front2;
            }
            else
            {
                tw = BigArmWound.Back2;
            }
        }
        else if (angle <= wound3_up && angle > wound3_down)
        {

            if (playerController.playerType == PlayerType.Enemy)
            {
                tw = BigArmWound.Back1;
            }
            else
            {
                tw = BigArmWound.Front1;
            }
        }
        else if (angle <= wound4_up && angle > wound4_down)
        {

            if (playerController.playerType == PlayerType.Enemy)
            {
                tw = BigArmWound.Back2;
            }
            else
            {
                tw = BigArmWound.Front2;
            }
        }
        // The wound is drawn with its effect first, then recorded so Start can redraw it later.
        AddWound(tw, true, angle); 
        Wound newWound = new Wound();
        newWound.bodyType = bodyType;
        newWound.weapentype = WeapenType.Bullet;
        newWound.woundLevel = (int)tw;
        woundList.Add(newWound);
    }

    private void AddWound(BigArmWound tw, bool hasEffect = false ,float angle = 0)
    {
        Vector3 woundPosition = Vector3.zero;
        Sprite wound = null;
        Vector3 woundRotation = Vector3.zero;
        // Enemies start flipped and back slots toggle the flag again, so a back wound on an enemy
        // ends up unflipped.
        bool flipX = false;
        if (playerController.playerType == PlayerType.Enemy)
        {

            flipX = true;
        }
        bool twFlipX = false;
        switch (tw)
        {
            case BigArmWound.Front1:
                woundPosition = wound1_position;
                wound = bloodLimb1;
                woundRotation = wound1_rotation;
                break;
            case BigArmWound.Front2:
                woundPosition = wound2_position;
                wound = bloodLimb2;
                woundRotation = wound2_rotation;
                break;
            case BigArmWound.Back1:
                woundPosition = wound3_position;
                wound = bloodLimb1;
                woundRotation = wound3_rotation;
                flipX = !flipX;
                twFlipX = true;
                break;
            case BigArmWound.Back2:
                woundPosition = wound4_position;
                wound = bloodLimb2;
                woundRotation = wound4_rotation;
                flipX = !flipX;
                twFlipX = true;
                break;
        }

        // Player limbs mirror the slot across local x: Back1 on a player sits at (-0.005, 0.082)
        // with z rotation -354.24, the same turn as 5.76.
        if (playerController.playerType == PlayerType.Player)
        {
            woundPosition = new Vector3(-woundPosition.x, woundPosition.y, woundPosition.z);
            woundRotation = new Vector3(woundRotation.x, woundRotation.y, -woundRotation.z);
        }

        GameObject woundGo = new GameObject();
        woundGo.transform.SetParent(transform);
        woundGo.transform.localPosition = woundPosition;
        woundGo.transform.localScale = Vector3.one;
        woundGo.transform.localRotation = Quaternion.Euler(woundRotation);
        SpriteRenderer sr = woundGo.AddComponent<SpriteRenderer>();
        sr.sprite = wound;
        // One above the limb's order so the wound draws on top of it.
        sr.sortingOrder = spriteRenderer.sortingOrder + 1;
        sr.flipX = flipX;
        if (hasEffect)
        {
            //播放血效果
            Vector3 effectWorldPos = transform.TransformPoint(woundPosition);
            // The effect is placed at the wound's world position and aimed from the hit angle; an
            // angle of 90 gives Euler (-90, 90, 0).
            EffectManager.Instance.PlayShootEffect(EffectManager.EffectType.HeadShootBloodDirectional, effectWorldPos, Quaternion.Euler(new Vector3(angle - 180, 90, 0)));

            if(playerController.playerType == PlayerType.Player)
            {
                if(MainGameUIManager.Instance.LevelType == LevelType.ShootTheKnife)
                {
                    // Only a shot player wound in the knife level gets a knife, attached to the
                    // wound object at its sorting order and flipped for back slots.
                    playerController.AddKnife(woundGo.transform, sr.sortingOrder, twFlipX);
                }
            }
        }
    }

    
}
