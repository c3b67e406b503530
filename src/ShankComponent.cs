/*
 * Shows bullet wounds on a shank (leg) body part. Start replays the wounds already stored in
 * woundList for this bodyType, drawing them without effects. Shooted charges blood and rewards,
 * turns the hit point into an angle, maps it to one of four wound slots, draws the wound and
 * appends a Wound record to woundList. AddWound resolves the slot against skeleton type and player
 * or enemy side into a child sprite, and for new hits plays a blood effect and may attach a knife.
 */
using UnityEngine;



public class ShankComponent : BodyComponent
{
    /// <summary>
    /// The numeric order matters because Shooted stores (int)state in Wound.woundLevel and Start
    /// casts it back, so stored levels are expected to be 0 to 3.
    /// </summary>
    private enum ShankWound { Front1, Front2, Back1, Back2 }

    /// <summary>
    /// Its sortingOrder sets the wound layer whenever it has a sprite assigned.
    /// </summary>
    public SpriteRenderer bootUpSpriteRender;

    /// <summary>
    /// One above the boot or shank renderer, so wound sprites draw on top of it.
    /// </summary>
    private int woundSortingOrder;

    Sprite bloodLimb1;
    Sprite bloodLimb2;

    /// <summary>
    /// Band edges in degrees on the hit angle. (0,100] and (100,180] form one pair of slots, and
    /// (180,260] and (260,360] form the other.
    /// </summary>
    float angle0 = 0;
    float angle1 = 100;
    float angle2 = 180;
    float angle3 = 260;
    float angle4 = 360;

    /// <summary>
    /// Local offsets and tilts for slots 1 to 4 on the man skeleton. AddWound mirrors them for the
    /// Player side.
    /// </summary>
    Vector3 position_man_1 = new Vector3(-0.015f, 0.277f, 0);
    Vector3 rotation_man_1 = Vector3.zero;
    Vector3 position_man_2 = new Vector3(-0.101f, -0.248f, 0);
    Vector3 rotation_man_2 = Vector3.zero;
    Vector3 position_man_3 = new Vector3(0.088f, 0.313f, 0);
    Vector3 rotation_man_3 = Vector3.zero;
    Vector3 position_man_4 = new Vector3(0.125f, -0.193f, 0);
    Vector3 rotation_man_4 = Vector3.zero;


    /// <summary>
    /// Woman counterparts. Slots 1 and 4 carry a small z tilt.
    /// </summary>
    Vector3 position_woman_1 = new Vector3(0.022f, 0.294f, 0);
    Vector3 rotation_woman_1 = new Vector3(0, 0, 11.26f);
    Vector3 position_woman_2 = new Vector3(-0.038f, -0.3f, 0);
    Vector3 rotation_woman_2 = Vector3.zero;
    Vector3 position_woman_3 = new Vector3(0, 0.293f, 0);
    Vector3 rotation_woman_3 = Vector3.zero;
    Vector3 position_woman_4 = new Vector3(0.028f, -0.313f, 0);
    Vector3 rotation_woman_4 = new Vector3(0, 0, 344.6f);

    void Start()
    {
        bloodLimb1 = DataCenter.Instance.bloodLimb1;
        bloodLimb2 = DataCenter.Instance.bloodLimb2;

        // Wounds layer above the boot when one is shown, and above the bare shank otherwise.
        if (bootUpSpriteRender.sprite != null)
        {
            woundSortingOrder = bootUpSpriteRender.sortingOrder + 1;
        }
        else
        {
            woundSortingOrder = spriteRenderer.sortingOrder + 1;
        }

        InitWoundList();

        // Replays only the records for this body part, with hasEffect false, so no blood burst, no
        // knife and no new record.
        for (int i = 0; i < woundList.Count; i++)
        {
            var wound = woundList[i];
            if (wound.bodyType == bodyType)
            {
                AddWound((ShankWound)wound.woundLevel, false);
            }
        }
    }

    public override void Shooted(Transform bulletTransform)
    {
        if (playerController.playerType == PlayerType.Enemy)
        {
            playerController.AddCoinAndXp(Utility.ShankShootAward, transform.position);
        }
        // Damage is applied on every hit, whichever wound slot is chosen.
        playerController.BloodCount -= Utility.BloodShankShoot;

        Vector3 localVec = transform.InverseTransformPoint(bulletTransform.GetComponent<Bullet>().GetBulletHitPosition());
        // Example: a local hit point at (1,0) is a -90° turn from up, which reads as z = 270. That
        // falls in (260,360], giving Back1 for an enemy and Front1 for the player.
        float angle = Quaternion.FromToRotation(Vector3.up, localVec).eulerAngles.z;//获取从up方向的偏移值  

        // An angle of exactly 0 matches no band and keeps Front1.
        var state = ShankWound.Front1;

        // The player and enemy get opposite slots for the same band because the player's wounds
        // are mirrored in AddWound.
        if (angle <= angle1 && angle > angle0)
        {
            if (playerController.playerType == PlayerType.Enemy)
            {
                state = ShankWound.Front1;
            }
            else
            {
                state = ShankWound.Back1;
            }
        }
        else if (angle <= angle2 && angle > angle1)
        {
            if (playerController.playerType == PlayerType.Enemy)
            {
                state = ShankWound.Front2;
            }
            else
            {
                state = ShankWound.Back2;
            }
        }
        else if (angle <= angle4 && angle > angle3)
        {
            if (playerController.playerType == PlayerType.Enemy)
            {
                state = ShankWound.Back1;
            }
            else
            {
                state = ShankWound.Front1;
            }
        }
        else if (angle <= angle3 && angle > angle2)
        {
            if (playerController.playerType == PlayerType.Enemy)
            {
                state = ShankWound.Back2;
            }
            else
            {
                state = ShankWound.Front2;
            }

        }

        // The hit angle is passed on so that the blood effect faces the hit.
        AddWound(state, true, angle);

        Wound wound = new Wound();
        wound.bodyType = bodyType;
        wound.weapentype = WeapenType.Bullet;
        wound.woundLevel = (int)state;
        // Recorded so that a later Start replays this wound.
        woundList.Add(wound);
    }

    /// <summary>
    /// Builds one child GameObject holding the wound sprite. The angle is used only when hasEffect
    /// is true.
    /// </summary>
    private void AddWound(ShankWound tw, bool hasEffect, float angle = 0)
    {
        Vector3 localPosition = Vector3.zero;
        Sprite sprite = null;
        Vector3 rotation = Vector3.zero;
        // Enemies start flipped, and back slots invert the flag, so an enemy back wound ends up
        // unflipped and a player back wound ends up flipped.
        bool fliped = false;
        if (playerController.playerType == PlayerType.Enemy)
        {
            fliped = true;
        }
        bool isBack = false;
        // Any other skeleton type leaves the sprite null and the position at the shank origin.
        if (playerController.SkType == SkeletonType.Man)
        {
            switch (tw)
            {
                case ShankWound.Front1:
                    localPosition = position_man_1;
                    sprite = bloodLimb1;
                    rotation = rotation_man_1;
                    break;
                case ShankWound.Front2:
                    localPosition = position_man_2;
                    sprite = bloodLimb2;
                    rotation = rotation_man_2;
                    break;
                case ShankWound.Back1:
                    localPosition = position_man_3;
                    sprite = bloodLimb1;
                    rotation = rotation_man_3;
                    fliped = !fliped;
                    isBack = true;
                    break;
                case ShankWound.Back2:
                    localPosition = position_man_4;
                    sprite = bloodLimb2;
                    rotation = rotation_man_4;
                    fliped = !fliped;
                    isBack = true;
                    break;
            }
        }
        else if (playerController.SkType == SkeletonType.Woman)
        {
            switch (tw)
            {
                case ShankWound.Front1:
                    localPosition = position_woman_1;
                    sprite = bloodLimb1;
                    rotation = rotation_woman_1;
                    break;
                case ShankWound.Front2:
                    localPosition = position_woman_2;
                    sprite = bloodLimb2;
                    rotation = rotation_woman_2;
                    break;
                case ShankWound.Back1:
                    localPosition = position_woman_3;
                    sprite = bloodLimb1;
                    rotation = rotation_woman_3;
                    fliped = !fliped;
                    isBack = true;
                    break;
                case ShankWound.Back2:
                    localPosition = position_woman_4;
                    sprite = bloodLimb2;
                    rotation = rotation_woman_4;
                    fliped = !fliped;
                    isBack = true;
                    break;
            }
        }

        // Mirrors the table values for the Player. For example, man slot 1 at (-0.015, 0.277)
        // becomes (0.015, 0.277), and a z tilt of 11.26 becomes -11.26.
        if (playerController.playerType == PlayerType.Player)
        {
            localPosition = new Vector3(-localPosition.x, localPosition.y, localPosition.z);
            rotation = new Vector3(rotation.x, rotation.y, -rotation.z);
        }

        GameObject wound = new GameObject();
        wound.transform.SetParent(transform);
        wound.transform.localPosition = localPosition;
        wound.transform.localScale = Vector3.one;
        wound.transform.localRotation = Quaternion.Euler(rotation);

        SpriteRenderer sr = wound.AddComponent<SpriteRenderer>();
        sr.sprite = sprite;
        sr.sortingOrder = woundSortingOrder;
        sr.flipX = fliped;

        if (hasEffect)
        {
            // The effect needs a world position, so the local offset is converted back through
            // this shank's transform.
            Vector3 vec = transform.TransformPoint(localPosition);
            EffectManager.Instance.PlayShootEffect(EffectManager.EffectType.BodyShootBlood, vec, Quaternion.Euler(new Vector3(angle - 180, 90, 0)));

            // Knives attach only on new player hits in ShootTheKnife levels. They receive the
            // wound transform, its sorting order and whether the wound is on the back.
            if (playerController.playerType == PlayerType.Player)
            {
                if (MainGameUIManager.Instance.LevelType == LevelType.ShootTheKnife)
                {
                    playerController.AddKnife(wound.transform, sr.sortingOrder, isBack);
                }
            }
        }

    }
}
