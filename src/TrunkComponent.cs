using UnityEngine;

/// <summary>
/// Trunk body part: on a hit it lowers health, picks one of four wound slots from the hit angle
/// and draws a blood sprite there.
/// </summary>
public class TrunkComponent : BodyComponent
{
    /// <summary>
    /// The int value is stored as Wound.woundLevel and cast back in Start, so the order must stay.
    /// </summary>
    private enum TrunkWound { Front1, Front2, Back1, Back2 }

    Sprite bloodLimb1;
    Sprite bloodLimb2;

    /// <summary>
    /// Angle band edges in degrees from local up: (0,90] upper side, (90,180] lower side, then
    /// (180,270] and (270,360] on the other side.
    /// </summary>
    float angle0 = 0;
    float angle1 = 90;
    float angle2 = 180;
    float angle3 = 270;
    float angle4 = 360;

    /// <summary>
    /// Offsets are written for an enemy; for the player AddWound mirrors x and negates the z
    /// rotation.
    /// </summary>
    Vector3 position_1 = new Vector3(-0.12f, 0.22f, 0);
    Vector3 rotation_1 = new Vector3(0, 0, 12f);
    Vector3 position_2 = new Vector3(-0.14f, -0.12f, 0);
    Vector3 rotation_2 = Vector3.zero;
    Vector3 position_3 = new Vector3(0.11f, 0.24f, 0);
    Vector3 rotation_3 = new Vector3(0, 0, 348f);
    Vector3 position_4 = new Vector3(0.13f, -0.1f, 0);
    Vector3 rotation_4 = Vector3.zero;

    void Start()
    {
        bloodLimb1 = DataCenter.Instance.bloodLimb1;
        bloodLimb2 = DataCenter.Instance.bloodLimb2;

        // Stored wounds of this part are redrawn without effects or knives.
        InitWoundList();
        for (int i = 0; i < woundList.Count; i++)
        {
            Wound wound = woundList[i];
            if (wound.bodyType == bodyType)
            {
                AddWound((TrunkWound)wound.woundLevel, false);
            }
        }
    }

    public override void Shooted(Transform bulletTransform)
    {
        // The award comes first so a killing shot is counted before the duel's end saves it.
        if (playerController.playerType == PlayerType.Enemy)
        {
            playerController.AddCoinAndXp(Utility.TrunkShootAward, transform.position);
        }
        playerController.BloodCount -= Utility.BloodTrunkShoot;

        Vector3 localVec = transform.InverseTransformPoint(bulletTransform.GetComponent<Bullet>().GetBulletHitPosition());
        // 0..360 from local up; exactly 0 matches no band and keeps Front1.
        float angle = Quaternion.FromToRotation(Vector3.up, localVec).eulerAngles.z;

        TrunkWound state = TrunkWound.Front1;
        // Player and enemy face opposite ways, so a band is the front on one and the back on the
        // other.
        if (angle <= angle1 && angle > angle0)
        {
            state = playerController.playerType == PlayerType.Enemy ? TrunkWound.Front1 : TrunkWound.Back1;
        }
        else if (angle <= angle2 && angle > angle1)
        {
            state = playerController.playerType == PlayerType.Enemy ? TrunkWound.Front2 : TrunkWound.Back2;
        }
        else if (angle <= angle3 && angle > angle2)
        {
            state = playerController.playerType == PlayerType.Enemy ? TrunkWound.Back2 : TrunkWound.Front2;
        }
        else if (angle <= angle4 && angle > angle3)
        {
            state = playerController.playerType == PlayerType.Enemy ? TrunkWound.Back1 : TrunkWound.Front1;
        }

        AddWound(state, true, angle);

        Wound newWound = new Wound();
        newWound.bodyType = bodyType;
        newWound.weapentype = WeapenType.Bullet;
        newWound.woundLevel = (int)state;
        woundList.Add(newWound);
    }

    private void AddWound(TrunkWound tw, bool hasEffect, float angle = 0)
    {
        Vector3 localPosition = Vector3.zero;
        Sprite sprite = null;
        Vector3 rotation = Vector3.zero;
        // Enemy wound sprites start flipped; a back wound flips again.
        bool fliped = playerController.playerType == PlayerType.Enemy;
        bool isBack = false;
        switch (tw)
        {
            case TrunkWound.Front1:
                localPosition = position_1;
                sprite = bloodLimb1;
                rotation = rotation_1;
                break;
            case TrunkWound.Front2:
                localPosition = position_2;
                sprite = bloodLimb2;
                rotation = rotation_2;
                break;
            case TrunkWound.Back1:
                localPosition = position_3;
                sprite = bloodLimb1;
                rotation = rotation_3;
                fliped = !fliped;
                isBack = true;
                break;
            case TrunkWound.Back2:
                localPosition = position_4;
                sprite = bloodLimb2;
                rotation = rotation_4;
                fliped = !fliped;
                isBack = true;
                break;
        }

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
        sr.sortingOrder = spriteRenderer.sortingOrder + 1;
        sr.flipX = fliped;

        if (hasEffect)
        {
            Vector3 effectPosition = transform.TransformPoint(localPosition);
            EffectManager.Instance.PlayShootEffect(EffectManager.EffectType.BodyShootBlood, effectPosition, Quaternion.Euler(new Vector3(angle - 180, 90, 0)));

            // In the knife level a fresh wound on the player also gets a knife stuck in it.
            if (playerController.playerType == PlayerType.Player && MainGameUIManager.Instance.LevelType == LevelType.ShootTheKnife)
            {
                playerController.AddKnife(wound.transform, sr.sortingOrder, isBack);
            }
        }
    }
}
