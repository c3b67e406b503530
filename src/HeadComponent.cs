/*
 * Tracks head damage as one escalating state and draws it with two overlay sprites. Start creates
 * both overlays as hidden children, loads the blood sprites and replays saved levels without
 * effects. Shooted keeps the state in the first woundList entry. On each hit it rewards hits on
 * enemy heads, takes blood, turns the hit point into an angle, and moves woundLevel by the current
 * level, the angle band and IsDead. It then hands the new level to AddWound, which casts it to
 * HeadWoundType and runs one State method to set the head sprite and overlays.
 */
using UnityEngine;

public class HeadComponent : BodyComponent
{
    /// <summary>
    /// 第0种头部伤口
    /// </summary>
    public Sprite head1;
    /// <summary>
    /// 第一种头部伤口
    /// </summary>
    public Sprite head2;
    /// <summary>
    /// 第二种头部伤口
    /// </summary>
    public Sprite head3;
    /// <summary>
    /// 第三种头部伤口
    /// </summary>
    public Sprite head4;
    /// <summary>
    /// 第四种头部伤口
    /// </summary>
    public Sprite head5;
    

    /// <summary>
    /// blood1 to blood6 come from DataCenter in Start, and each State method puts one of them on an
    /// overlay.
    /// </summary>
    Sprite blood1;
    Sprite blood2;
    Sprite blood3;
    Sprite blood4;
    Sprite blood5;
    Sprite blood6;

    /// <summary>
    /// sprBlood1 is used by states 1, 2, 4, 5 and 6, and sprBlood2 by states 3, 5 and 7; both are
    /// created in Start, so no State method may run before Start.
    /// </summary>
    SpriteRenderer sprBlood1;
    SpriteRenderer sprBlood2;
    
    /// <summary>
    /// 被子弹打的角度区间
    /// </summary>
    private float angle1 = 60f;
    /// <summary>
    /// Enemy bands use angle1 to angle3, and Player bands use angle4 to angle6, which are 360 minus
    /// those (300, 250, 200); mirrored hit spots therefore give the same level on both sides.
    /// </summary>
    private float angle2 = 110f;
    private float angle3 = 160f;
    private float angle4 = 200f;
    private float angle5 = 250f;
    private float angle6 = 300f;

    public SpriteRenderer helmetSpriteRenderer;

    // Use this for initialization
    void Start()
    {
        GameObject gom = new GameObject();
        sprBlood1 = gom.AddComponent<SpriteRenderer>();
        gom.transform.SetParent(this.transform);
        gom.transform.localPosition = Vector3.zero;
        gom.transform.localScale = Vector3.one;
        gom.transform.localRotation = Quaternion.identity;
        // Enemy overlays are flipped, and the State methods also pick mirrored x offsets for
        // Enemy.
        if(playerController.playerType == PlayerType.Enemy)
        {
            sprBlood1.flipX = true;
        }

        GameObject go = new GameObject();
        sprBlood2 = go.AddComponent<SpriteRenderer>();
        go.transform.SetParent(this.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;
        if (playerController.playerType == PlayerType.Enemy)
        {
            sprBlood2.flipX = true;
        }
        // Both overlays stay hidden until a State method activates one of them.
        gom.SetActive(false);
        go.SetActive(false);
        blood1 = DataCenter.Instance.bloodHead1;
        blood2 = DataCenter.Instance.bloodHead2;
        blood3 = DataCenter.Instance.bloodHead3;
        blood4 = DataCenter.Instance.bloodHead4;
        blood5 = DataCenter.Instance.bloodHead5;
        blood6 = DataCenter.Instance.bloodHead6;

        //尝试从数据库中获取受伤的状态 如果有受伤的话 需要添加一下上去
        InitWoundList();
        // Every entry is replayed in order with no bodyType check, and hasEffect false keeps blood
        // effects, yells and knives off.
        for(int i=0; i<this.woundList.Count; i++)
        {
            Wound _wound = this.woundList[i];
            this.AddWound((HeadWoundType)_wound.woundLevel, false);
        }
    }

    /// <summary>
    /// Restores normal game speed by setting the time scale back to 1.
    /// </summary>
    void ResumeTimeScale()
    {
        Time.timeScale = 1f;
    }

    public override void Shooted(Transform bulletTransform)
    {
        // Makes sure index 0 exists, because head damage lives only in the first entry, which is
        // updated in place.
        if(this.woundList.Count <= 0)
        {
            this.woundList.Add(new Wound());
        }
        Wound _myWound = this.woundList[0];

        // Only a hit on an Enemy head awards coins and XP and sets the head-shot flag on
        // DataCenter's playerController.
        if(playerController.playerType == PlayerType.Enemy)
        {
            playerController.AddCoinAndXp(Utility.HeadShootAward, transform.position);
            DataCenter.Instance.playerController.achieveHeadShot = true;
        }
        // Blood is taken on every head hit, before the new level is chosen.
        playerController.BloodCount -= Utility.BloodHeadShoot;
        // The hit point is taken into head space, so the angle follows the head's own rotation,
        // counterclockwise from local up, in [0, 360).
        Vector3 wv = this.transform.InverseTransformPoint(bulletTransform.GetComponent<Bullet>().GetBulletHitPosition());
        float angle = Quaternion.FromToRotation(Vector3.up, wv).eulerAngles.z;

        PlayerType ptType = this.playerController.playerType;
        
        
        // Transitions: 0 goes to 1, 2 or 3 by angle. Levels 1 and 2 go to 3 outside the wide band
        // (Player [200, 300), Enemy [60, 160)), or to 4 inside it only if dead. Level 3 goes to 5
        // inside or 7 outside, only if dead. Levels 4, 5 and 7 go to 6 if dead. Level 6 has no
        // case, so it stays 6 and is drawn again.
        switch (_myWound.woundLevel)
        {
            case 0:
                // Tones rise with the level: headhit1 for 0 and 1, headhit2 for 2 and 3, and
                // headhit3 for 4, 5 and 7.
                AudioManager.Instance.PlayTone(ToneType.headhit1);
               
                if (ptType == PlayerType.Player)
                {
                    // Player example: angle 230 gives 1, 270 gives 2, and 30 or 320 give 3.
                    if(angle >= angle4 && angle < angle5)
                    {
                        _myWound.woundLevel = 1;
                    }else if(angle >= angle5 && angle < angle6)
                    {
                        _myWound.woundLevel = 2;
                    }else
                    {
                        _myWound.woundLevel = 3;
                    }
                }
                else if(ptType == PlayerType.Enemy)
                {
                    // Enemy example: angle 80 gives 2, 130 gives 1, and 200 gives 3.
                    if (angle >= angle1 && angle < angle2)
                    {
                        _myWound.woundLevel = 2;
                    }
                    else if (angle >= angle2 && angle < angle3)
                    {
                        _myWound.woundLevel = 1;
                    }
                    else
                    {
                        _myWound.woundLevel = 3;
                    }
                }
                break;
            case 1:
                AudioManager.Instance.PlayTone(ToneType.headhit1);
                if (ptType == PlayerType.Player)
                {
                    // Inside the wide band a living target keeps its level; outside it, the level
                    // moves to 3 whether or not the target is dead.
                    if (angle >= angle4 && angle < angle6)
                    {
                        if(playerController.IsDead)
                        {
                            _myWound.woundLevel = 4;
                        }
                        
                    }else
                    {
                        _myWound.woundLevel = 3;
                    }
                }
                else if (ptType == PlayerType.Enemy)
                {
                    if (angle >= angle1 && angle < angle3)
                    {
                        if (playerController.IsDead)
                        {
                            _myWound.woundLevel = 4;
                        }
                    }
                    else
                    {
                        _myWound.woundLevel = 3;
                    }
                }
                break;
            // Level 2 follows the same rules as level 1 but plays headhit2.
            case 2:
                AudioManager.Instance.PlayTone(ToneType.headhit2);
                if (ptType == PlayerType.Player)
                {
                    if (angle >= angle4 && angle < angle6)
                    {
                        if (playerController.IsDead)
                        {
                            _myWound.woundLevel = 4;
                        }
                    }
                    else
                    {
                        _myWound.woundLevel = 3;
                    }
                }
                else if (ptType == PlayerType.Enemy)
                {
                    if (angle >= angle1 && angle < angle3)
                    {
                        if (playerController.IsDead)
                        {
                            _myWound.woundLevel = 4;
                        }
                    }
                    else
                    {
                        _myWound.woundLevel = 3;
                    }
                }
                break; 
            case 3:
                AudioManager.Instance.PlayTone(ToneType.headhit2);
                if (ptType == PlayerType.Player)
                {
                    // At level 3 a living target stays at 3 wherever it is hit.
                    if (angle >= angle4 && angle < angle6)
                    {
                        if (playerController.IsDead)
                        {
                            _myWound.woundLevel = 5;
                        }
                    }
                    else
                    {
                        if (playerController.IsDead)
                        {
                            _myWound.woundLevel = 7;
                        }

                    }
                }
                else if (ptType == PlayerType.Enemy)
                {
                    if (angle >= angle1 && angle < angle3)
                    {
                        if (playerController.IsDead)
                        {
                            _myWound.woundLevel = 5;
                        }
                    }
                    else
                    {
                        if (playerController.IsDead)
                        {
                            _myWound.woundLevel = 7;
                        }
                    }
                }
                break;
            case 4:
                AudioManager.Instance.PlayTone(ToneType.headhit3);
                // Levels 4, 5 and 7 ignore the angle.
                if (playerController.IsDead)
                {
                    _myWound.woundLevel = 6;
                }
                break;
            case 5:
                AudioManager.Instance.PlayTone(ToneType.headhit3);
                if (playerController.IsDead)
                {
                    _myWound.woundLevel = 6;
                }
                break;
            case 7:
                AudioManager.Instance.PlayTone(ToneType.headhit3);
                if (playerController.IsDead)
                {
                    _myWound.woundLevel = 6;
                }
                break;
        }
        // Drawing runs after every hit, even when the level did not change, so the blood effect
        // plays and the same State is applied again.
        this.AddWound((HeadWoundType)_myWound.woundLevel, true, angle);
    }

    /// <summary>
    /// hasEffect is false only when replaying saved levels; None has no case, so level 0 changes no
    /// sprite.
    /// </summary>
    private void AddWound(HeadWoundType hwt, bool hasEffect = true, float angle = 0)
    {
        switch (hwt)
        {
            case HeadWoundType.Type1:
                this.State1(hasEffect);
                break;
            case HeadWoundType.Type2:
                this.State2(hasEffect);
                break;
            case HeadWoundType.Type3:
                this.State3(hasEffect);
                break;
            case HeadWoundType.Type4:
                this.State4();
                break;
            case HeadWoundType.Type5:
                this.State5();
                break;
            case HeadWoundType.Type6:
                this.State6();
                break;
            case HeadWoundType.Type7:
                this.State7();
                break;
        }
        if(hasEffect)
        {
            EffectManager.Instance.PlayShootEffect(EffectManager.EffectType.HeadShootBloodOmni, this.transform.position, Quaternion.identity);
            // Levels below Type4, None included, make the target yell; the higher levels do not.
            if(hwt < HeadWoundType.Type4)
            {
                playerController.ShotYell();
            }
            
        }
    }

    /// <summary>
    /// Type1 shows blood1 on sprBlood1 over the unchanged head. The x offset is negated for Enemy,
    /// and skeleton types other than Man and Woman keep the previous position.
    /// </summary>
    private void State1(bool hasEffect)
    {
        sprBlood1.gameObject.SetActive(true);
        sprBlood1.sprite = blood1;
        sprBlood1.sortingOrder = this.spriteRenderer.sortingOrder + 1;

        switch (playerController.SkType)
        {
            case SkeletonType.Man:
                sprBlood1.transform.localPosition = new Vector3(playerController.playerType == PlayerType.Enemy ? -0.057f:0.057f, -0.284f, 0f);
                break;
            case SkeletonType.Woman:
                sprBlood1.transform.localPosition = new Vector3(playerController.playerType == PlayerType.Enemy ? -0.107f : 0.107f, -0.334f, 0f);
                break;
        }
        // A knife is attached only for a live hit on the Player in a ShootTheKnife level; with no
        // MainGameUIManager instance, no knife is added.
        if(playerController.playerType == PlayerType.Player)
        {
            if (MainGameUIManager.Instance != null && MainGameUIManager.Instance.LevelType == LevelType.ShootTheKnife)
            {
                if (hasEffect)
                {
                    playerController.AddKnife(sprBlood1.transform, sprBlood1.sortingOrder, false);
                }
            }
        }
    }

    /// <summary>
    /// Same as State1 but with blood2 and higher offsets, so a Type2 wound sits above where a Type1
    /// wound would.
    /// </summary>
    private void State2(bool hasEffect)
    {
        sprBlood1.gameObject.SetActive(true);
        sprBlood1.sprite = blood2;
        sprBlood1.sortingOrder = this.spriteRenderer.sortingOrder + 1;
        switch (playerController.SkType)
        {
            case SkeletonType.Man:
                sprBlood1.transform.localPosition = new Vector3(playerController.playerType == PlayerType.Enemy ? -0.057f : 0.057f, -0.084f, 0f);
                break;
            case SkeletonType.Woman:
                sprBlood1.transform.localPosition = new Vector3(playerController.playerType == PlayerType.Enemy ? -0.107f : 0.107f, -0.185f, 0f);
                break;
        }
        if (playerController.playerType == PlayerType.Player)
        {
            if (MainGameUIManager.Instance != null && MainGameUIManager.Instance.LevelType == LevelType.ShootTheKnife)
            {
                if (hasEffect)
                {
                    playerController.AddKnife(sprBlood1.transform, sprBlood1.sortingOrder, false);
                }
            }
        }
    }

    /// <summary>
    /// Replaces the head sprite with head1 and uses sprBlood2, leaving sprBlood1 as earlier states
    /// set it. For Man the x sign is the reverse of State1's, positive for Enemy; for Woman the
    /// overlay sits at the head's origin.
    /// </summary>
    private void State3(bool hasEffect)
    {
        spriteRenderer.sprite = head1;
        sprBlood2.gameObject.SetActive(true);
        sprBlood2.sprite = blood3;
        sprBlood2.sortingOrder = this.spriteRenderer.sortingOrder + 1;
        switch (playerController.SkType)
        {
            case SkeletonType.Man:
                sprBlood2.transform.localPosition = new Vector3(playerController.playerType == PlayerType.Enemy ? 0.021f:-0.021f, 0.072f, 0f);
                break;
            case SkeletonType.Woman:
                sprBlood2.transform.localPosition = Vector3.zero;
                break;
        }
        if (playerController.playerType == PlayerType.Player)
        {
            if (MainGameUIManager.Instance != null && MainGameUIManager.Instance.LevelType == LevelType.ShootTheKnife)
            {
                if (hasEffect)
                {
                    playerController.AddKnife(sprBlood2.transform, sprBlood2.sortingOrder, false);
                }
            }
        }
    }

    /// <summary>
    /// Type4 swaps the head to head2, moves sprBlood1 to blood4 and hides sprBlood2, which clears
    /// the Type3 blood. No knife is added at this or any later level.
    /// </summary>
    private void State4()
    {
        spriteRenderer.sprite = head2;
        sprBlood1.gameObject.SetActive(true);
        sprBlood1.sprite = blood4;
        sprBlood1.sortingOrder = this.spriteRenderer.sortingOrder + 1;
        switch (playerController.SkType)
        {
            case SkeletonType.Man:
                sprBlood1.transform.localPosition = new Vector3(playerController.playerType == PlayerType.Enemy ? 0.017f : -0.017f, -0.115f, 0f);
                break;
            case SkeletonType.Woman:
                sprBlood1.transform.localPosition = new Vector3(playerController.playerType == PlayerType.Enemy ? -0.017f : 0.017f, -0.207f, 0f);
                break;
        }
        sprBlood2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Type5 uses head5 with blood4 on sprBlood1, at the same offsets as Type4, and blood3 again on
    /// sprBlood2, so both overlays show.
    /// </summary>
    private void State5()
    {
        spriteRenderer.sprite = head5;
        sprBlood1.gameObject.SetActive(true);
        sprBlood1.sprite = blood4;
        sprBlood1.sortingOrder = this.spriteRenderer.sortingOrder + 1;
        switch (playerController.SkType)
        {
            case SkeletonType.Man:
                sprBlood1.transform.localPosition = new Vector3(playerController.playerType == PlayerType.Enemy ? 0.017f : -0.017f, -0.115f, 0f);
                break;
            case SkeletonType.Woman:
                sprBlood1.transform.localPosition = new Vector3(playerController.playerType == PlayerType.Enemy ? -0.017f : 0.017f, -0.207f, 0f);
                break;
        }
        sprBlood2.gameObject.SetActive(true);
        sprBlood2.sprite = blood3;
        sprBlood2.sortingOrder = this.spriteRenderer.sortingOrder + 1;
        switch (playerController.SkType)
        {
            case SkeletonType.Man:
                sprBlood2.transform.localPosition = new Vector3(playerController.playerType == PlayerType.Enemy ? 0.023f : -0.023f, 0.039f, 0f);
                break;
            case SkeletonType.Woman:
                sprBlood2.transform.localPosition = Vector3.zero;
                break;
        }
    }

    /// <summary>
    /// Type6, reached from levels 4, 5 or 7, uses head4 with blood6 and hides sprBlood2.
    /// </summary>
    private void State6()
    {
        spriteRenderer.sprite = head4;
        sprBlood1.gameObject.SetActive(true);
        sprBlood1.sprite = blood6;
        sprBlood1.sortingOrder = this.spriteRenderer.sortingOrder + 1;
        switch (playerController.SkType)
        {
            case SkeletonType.Man:
                sprBlood1.transform.localPosition = new Vector3(playerController.playerType == PlayerType.Enemy ? 0.098f : -0.098f, -0.299f, 0f);
                break;
            case SkeletonType.Woman:
                sprBlood1.transform.localPosition = new Vector3(playerController.playerType == PlayerType.Enemy ? 0.053f : -0.053f, -0.366f, 0f);
                break;
        }
        sprBlood2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Type7 uses head3 with blood5 on sprBlood2 and leaves sprBlood1 untouched, so it keeps
    /// whatever earlier levels showed.
    /// </summary>
    private void State7()
    {
        spriteRenderer.sprite = head3;
        sprBlood2.gameObject.SetActive(true);
        sprBlood2.sprite = blood5;
        sprBlood2.sortingOrder = this.spriteRenderer.sortingOrder + 1;
        switch (playerController.SkType)
        {
            case SkeletonType.Man:
                sprBlood2.transform.localPosition = new Vector3(playerController.playerType == PlayerType.Enemy ? 0.04f : -0.04f, -0.07f, 0f);
                break;
            case SkeletonType.Woman:
                sprBlood2.transform.localPosition = new Vector3(playerController.playerType == PlayerType.Enemy ? 0.024f : -0.024f, -0.139f, 0f);
                break;
        }
    }

    /// <summary>
    /// Member order must match woundLevel, because Shooted and Start cast the int directly: None is
    /// 0 and Type7 is 7.
    /// </summary>
    enum HeadWoundType
    {
        None,
        Type1,
        Type2,
        Type3,
        Type4,
        Type5,
        Type6,
        Type7,
    }
}
