/*
 * Drives one duelling ragdoll character. Each frame it points both arm controllers at a target:
 * the mouse for the player, or a randomised spot on the opponent for the enemy. It reacts to
 * bullet hits per body part by playing hit animations, sliding the figure, or releasing it into
 * physics, and it removes bullets. It also tracks health, counters and idle reactions. Init sets
 * the layer, accuracy and health bar, and Start builds physics on every BodyComponent child and
 * freezes it kinematic. The status field moves from Begining through the TrunkUpShoot,
 * TrunkDownShoot and ThighShoot states to FreeStyle, where the animator is off and rigidbodies are
 * dynamic.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour {

    /// <summary>
    /// Set from outside through OpponentController. GetShootPosition reads the opponent's head,
    /// arm_position and shoe parts, so it must be assigned before an enemy's Update runs.
    /// </summary>
    private PlayerController opponentController; 
    private int AccuracyLevel = 0;
    /// <summary>
    /// Percent chance that GetShootPosition aims at the opponent's head, derived in Init from the
    /// accuracy level.
    /// </summary>
    private int HeadShootChance = 0;
    private int BodyShootChance = 0;
    /// <summary>
    /// Extra height added above the head band when aiming at the head. Init makes it equal
    /// Utility.MaxHeadBlank at level 0 and smaller as the level rises.
    /// </summary>
    private float HeadShootShift = 0;
    /// <summary>
    /// How far below the opponent's average shoe height the body band may reach. It shrinks with
    /// accuracy the same way HeadShootShift does.
    /// </summary>
    private float BodyShootShift = 0;

    #region body components
    /// <summary>
    /// Named parts are read directly for targeted work: head and shoes for aiming, hat for HatDrop,
    /// body for arm_position and trunk reactions, and hip on death. Hit itself dispatches on
    /// BodyComponent.bodyType, not on these fields.
    /// </summary>
    [HideInInspector]
    public BodyComponent hatComponent;
    [HideInInspector]
    public BodyComponent headComponent;
    [HideInInspector]
    public BodyComponent bodyComponent;
    [HideInInspector]
    public BodyComponent hipComponent;
    [HideInInspector]
    public BodyComponent gunWrapperComponent;
    [HideInInspector]
    public BodyComponent frontBigarmComponent;
    [HideInInspector]
    public BodyComponent frontForearmComponent;
    [HideInInspector]
    public BodyComponent frontHandComponent;
    [HideInInspector]
    public BodyComponent frontGunComponent;
    [HideInInspector]
    public BodyComponent backBigarmComponent;
    [HideInInspector]
    public BodyComponent backForearmComponent;
    [HideInInspector]
    public BodyComponent backHandComponent;
    [HideInInspector]
    public BodyComponent backGunComponent;
    [HideInInspector]
    public BodyComponent frontThighComponent;
    [HideInInspector]
    public BodyComponent frontShankComponent;
    [HideInInspector]
    public BodyComponent frontShoseComponent;
    [HideInInspector]
    public BodyComponent backThighComponent;
    [HideInInspector]
    public BodyComponent backShankComponent;
    [HideInInspector]
    public BodyComponent backShoseComponent;
    #endregion

    #region joints
    [HideInInspector]
    public HingeJoint2D bodyJoint;
    [HideInInspector]
    public HingeJoint2D frontShankJoint;
    [HideInInspector]
    public HingeJoint2D backShankJoint;
    [HideInInspector]
    public HingeJoint2D frontThighJoint;
    [HideInInspector]
    public HingeJoint2D backThighJoint;
    [HideInInspector]
    public HingeJoint2D headJoint;
    #endregion

    public SkeletonType SkType;
    public PlayerType playerType;
    /// <summary>
    /// SetKinematic skips both arm transforms and everything under them, so the arms keep whatever
    /// rigidbody state their own controllers give them.
    /// </summary>
    public Transform backArmTransform;
    public Transform frontArmTransform;
    public ArmController backArmController;
    public ArmController frontArmController;
    public Animator animator;
    /// <summary>
    /// Found in Start as the body's "arm_position" child. Update feeds its position to both arm
    /// controllers every frame, and the opponent's GetShootPosition uses its x.
    /// </summary>
    private Transform armPositionTransform;

    /// <summary>
    /// Chosen in Init from playerType and applied to the whole hierarchy through
    /// Utility.SetLayerId.
    /// </summary>
    [HideInInspector]
    private int bodyLayerId;
  
    private Camera mainCamera;
    private CharactorStatus status;
    /// <summary>
    /// Set only by Dead and never cleared in this class. Once true, Update stops handling input and
    /// later Dead calls return at once.
    /// </summary>
    private bool isDead = false;
    /// <summary>
    /// True for one second after the latest EnSwim call, then cleared by the delayed DeSwim.
    /// </summary>
    private bool isSwim = false;
    private bool uiCovered = false;
    private Image bloodProgressBar;
    private BodyComponent[] bodyComponentArray;
    private int charactorId;
    private int bulletHitedCount = 0;//被子弹击中的总次数
    private int bulletShootBottleCount = 0;//射击瓶子次数

    /// <summary>
    /// Start overwrites this with Utility.BloodCount by assigning the field, so the health bar is
    /// not touched then. Only the BloodCount setter updates the bar.
    /// </summary>
    private float bloodCount=90f;//血量
    private LevelType levelType;//关卡类型
    public bool achieveHeadShot=false;//有没有达到击中头部的成就
    /// <summary>
    /// Read only in Start. ShowOnStartGameScene and ShowOnSelectCharactorUI clear it, which skips
    /// physics setup only if they run before Start.
    /// </summary>
    private bool needPhysics = true;//需不需要物理属性 用于显示非战斗状态下的角色
    private bool touchEnable = true;//是否能够开枪射击

    /// <summary>
    /// 对手的控制器
    /// </summary>
    public PlayerController OpponentController
    {
        get
        {
            return opponentController;
        }
        set
        {
            opponentController = value;
        }
    }

    /// <summary>
    /// Builds an aim point on the opponent. A roll below HeadShootChance aims at the head; any
    /// other roll aims at the torso-to-feet band. The x always comes from the chosen part, and only
    /// y is randomised.
    /// </summary>
    public Vector3 GetShootPosition()
    {
        // The int overload excludes 100, so the roll is 0 to 99. A chance of 60 picks the head on
        // 60 of the 100 values; 0 never picks it and 100 always does.
        int headChance = UnityEngine.Random.Range(0, 100);
        if (headChance < HeadShootChance)
        {
            Vector3 startPosition = opponentController.headComponent.transform.position;
            Vector3 position = new Vector3(startPosition.x,
                UnityEngine.Random.Range(startPosition.y - 0.3f, startPosition.y + 0.3f+ HeadShootShift),0);
            return position;
        }
        else {
            Vector3 startPosition = opponentController.armPositionTransform.position;
            Vector3 frontShosePosition = opponentController.frontShoseComponent.transform.position;
            Vector3 backShosePosition = opponentController.backShoseComponent.transform.position;
            // The low end is the mean of the two shoe heights minus BodyShootShift, and the high
            // end is 0.3 above arm_position. Shoes at -2 and -1.6 with a shift of 0.5 give -2.3;
            // an arm point at 0.5 gives 0.8.
            Vector3 position = new Vector3(startPosition.x, UnityEngine.Random.Range((frontShosePosition.y + backShosePosition.y) / 2f - BodyShootShift, 
                startPosition.y + 0.3f), 0);
            return position;
        }
    }

    /// <summary>
    /// 命中身体部位
    /// </summary>
    /// <param name="target">身体部位的Transform组件</param>
    /// <param name="bulletScript">子弹脚本</param>
    /// <param name="bulletVelocity">子弹的速度属性</param>
    public void Hit(Transform target,Bullet bulletScript,Vector2 bulletVelocity)
    {
        // Picks one of nine consecutive ToneType values starting at bodyhit1, since Random.Range
        // with ints excludes the upper bound 9. Only some branches below play it; hand and head
        // hits stay silent.
        ToneType toneType = (ToneType)(UnityEngine.Random.Range(0, 9)+(int)ToneType.bodyhit1);
        // The hit transform is expected to carry a BodyComponent, since its bodyType is read with
        // no null check.
        BodyComponent component = target.GetComponent<BodyComponent>();
        switch (component.bodyType)
        {
            case BodyType.front_bigarm:
            case BodyType.back_bigarm:
                UpLimbHited(target,bulletScript,bulletVelocity);
                AudioManager.Instance.PlayTone(toneType);
                ShotYell();
                break;
            case BodyType.front_forearm:
            case BodyType.back_forearm:
                UpLimbHited(target, bulletScript, bulletVelocity);
                AudioManager.Instance.PlayTone(toneType);
                ShotYell();
                break;
            case BodyType.front_hand:
            case BodyType.back_hand:
                UpLimbHited(target, bulletScript, bulletVelocity);
                break;
            case BodyType.front_gun:
            case BodyType.back_gun:
                GunHited(target, bulletScript, bulletVelocity);
                AudioManager.Instance.PlayTone(toneType);
                ShotYell();
                break;
            case BodyType.hat:
                HatHited(target,bulletScript,bulletVelocity);
                ShotYell();
                break;
            case BodyType.head:
                HeadHited(target,bulletScript, bulletVelocity);               
                break;
            case BodyType.trunk:
                TrunkHited(target, bulletScript, bulletVelocity);
                AudioManager.Instance.PlayTone(toneType);
                ShotYell();
                break;
            case BodyType.front_thigh:
            case BodyType.back_thigh:
                ThighHited(target, bulletScript, bulletVelocity);
                AudioManager.Instance.PlayTone(toneType);
                ShotYell();
                break;
            case BodyType.back_shank:
            case BodyType.back_shose:
                DownLimbHited(target, bulletScript, bulletVelocity);
                AudioManager.Instance.PlayTone(toneType);
                ShotYell();
                break;
            case BodyType.front_shank:
            case BodyType.front_shose:
                DownLimbHited(target, bulletScript, bulletVelocity);
                AudioManager.Instance.PlayTone(toneType);
                ShotYell();
                break;
            default:
                break;
        }
        // Runs after every hit, whatever part it struck. Once the hat is non-kinematic, from a hat
        // hit or an earlier drop, this does nothing.
        HatDrop();
    }

    /// <summary>
    /// 枪支被击中
    /// </summary>
    private void GunHited(Transform gun,Bullet bulletScript,Vector2 bulletVelocity)
    {
        // Only the first hit while the gun is still kinematic and the owner is alive detaches it.
        // It tells the arm to drop the gun, moves the sprite to the "piece" sorting layer, makes
        // it dynamic, pushes it along the bullet and unparents it.
        BodyComponent component = gun.GetComponent<BodyComponent>();
        Rigidbody2D rigidbody2d = component.Rgdbody2D;
        if (rigidbody2d.isKinematic && !isDead)
        {
            ArmController controller = gun.GetComponentInParent<ArmController>();
            if (controller != null)
            {
                controller.GunOff();
            }
            component.GetComponent<SpriteRenderer>().sortingLayerName = "piece";
            rigidbody2d.isKinematic = false;
            rigidbody2d.AddForce(bulletVelocity.normalized * 30f);
            // The position argument is in world space, so pushing at world point (1, 0) adds spin
            // depending on where the gun sits.
            rigidbody2d.AddForceAtPosition(bulletVelocity.normalized * 10f, new Vector2(1, 0f));
            component.transform.SetParent(null);
        }
        // Any weapon type except Knife is removed here. A Knife projectile is left to carry on.
        if (bulletScript.weapenType != WeapenType.Knife)
        {
            bulletScript.Remove();
        }      
    }
    private void HatHited(Transform hat, Bullet bulletScript, Vector2 bulletVelocity)
    {
        BodyComponent component = hat.GetComponent<BodyComponent>();
        Rigidbody2D rigidbody2d = component.Rgdbody2D;
        // Knocks the hat loose on its first hit only. The push scales with the raw bullet
        // velocity, so faster bullets throw it further, plus a unit push at the world origin.
        if (rigidbody2d.isKinematic)
        {
            rigidbody2d.isKinematic = false;
            rigidbody2d.GetComponent<SpriteRenderer>().sortingLayerName = "piece";
            rigidbody2d.AddForce(bulletVelocity * 0.2f);
            rigidbody2d.AddForceAtPosition(bulletVelocity.normalized, Vector3.zero);
        }
        // Only WeapenType.Bullet is removed on a hat hit, so other weapon types pass through the
        // hat.
        if (bulletScript.weapenType == WeapenType.Bullet)
        {
            bulletScript.Remove();
        }
    }
    /// <summary>
    /// Releases the hat with a small fixed push: up-left for the player and up-right for the enemy.
    /// Any other playerType leaves the vector at zero, which normalises to zero, so the hat just
    /// falls.
    /// </summary>
    private void HatDrop()
    {
        Rigidbody2D rigidbody2d = hatComponent.Rgdbody2D;
        if (rigidbody2d.isKinematic)
        {
            rigidbody2d.isKinematic = false;
            Vector2 forceVec=Vector2.zero;
            if (playerType == PlayerType.Player)
            {
                forceVec = new Vector2(-1, 1);
            }
            else if (playerType == PlayerType.Enemy)
            {
                forceVec = new Vector2(1, 1);
            }
            rigidbody2d.GetComponent<SpriteRenderer>().sortingLayerName = "piece";
            rigidbody2d.AddForce(forceVec.normalized * 3);
            rigidbody2d.AddForceAtPosition(forceVec.normalized * 0.5f, Vector3.zero);
        }
       
    }

    /// <summary>
    /// A head hit in any status other than FreeStyle goes straight to ragdoll. It releases every
    /// non-arm rigidbody, turns the animator off and pushes the head with ten times the bullet
    /// velocity. The bullet is removed whatever its weapon type.
    /// </summary>
    private void HeadHited(Transform head,Bullet bulletScript, Vector2 bulletVelocity)
    {       
        // Status is set before physics changes, so later hits in the same frame see FreeStyle and
        // add no second push.
        if (status != CharactorStatus.FreeStyle)
        {
            status = CharactorStatus.FreeStyle;
            DisableAnimator();
            SetKinematic(false);
            headComponent.Rgdbody2D.AddForce(bulletVelocity * 10f);
        }
        bulletScript.Remove();
        ((HeadComponent)headComponent).Shooted(bulletScript.transform);
        EnSwim();
    }
    /// <summary>
    /// The first trunk hit picks an animation from where the bullet struck, and any later trunk hit
    /// during a shoot state drops to ragdoll. Every trunk hit removes the bullet and reports it to
    /// the trunk, which must be a TrunkComponent for the cast.
    /// </summary>
    private void TrunkHited(Transform trunk,Bullet bulletScript,Vector2 bulletVelocity)
    {
        switch (status)
        {
            case CharactorStatus.Begining:
                Vector3 point = trunk.InverseTransformPoint(bulletScript.GetBulletHitPosition());//这个是二维数学，很简单，绕着z轴旋转。
                // The z angle of the rotation from local up to the hit point measures
                // counter-clockwise from up. A point at (-1, 1) gives 45 and one at (1, 1) gives
                // 315, so the first branch catches hits above the trunk's local x axis. A point at
                // (0.2, -0.5) gives about 202 and takes the down branch. An angle of exactly 0
                // also falls to the down branch.
                float angle = Quaternion.FromToRotation(Vector3.up, point).eulerAngles.z;
                if ((angle > 0 && angle < 90) || ((angle > 270) && (angle < 360)))
                {
                    animator.Play("trunk_up_shoot");
                    status = CharactorStatus.TrunkUpShoot;
                    // Slides the figure 2.6 units over 0.6 s, towards -x for the player and +x for
                    // the enemy. The blendable tween can run alongside other DOTween moves on the
                    // same transform, and the back arm swings to local z 300 in 0.2 s.
                    float blendX = (playerType == PlayerType.Player) ? -2.6f : 2.6f;
                    transform.DOBlendableMoveBy(new Vector3(blendX, 0f, 0f), 0.6F);
                    backArmTransform.DOLocalRotate(new Vector3(0, 0, 300), 0.2f);
                }
                else
                {
                    animator.Play("trunk_down_shoot");
                    status = CharactorStatus.TrunkDownShoot;
                    float blendX = (playerType == PlayerType.Player) ? -2.6f : 2.6f;
                    transform.DOBlendableMoveBy(new Vector3(blendX, 0f, 0f), 0.6F);
                    backArmTransform.DOLocalRotate(new Vector3(0, 0, 300), 0.2f);
                }
                EnSwim();
                break;
            case CharactorStatus.TrunkUpShoot:
            case CharactorStatus.TrunkDownShoot:
            case CharactorStatus.ThighShoot:
                // A second trunk hit after any hit animation releases physics and pushes the trunk
                // with twenty times the bullet velocity.
                SetKinematic(false);
                DisableAnimator();
                status = CharactorStatus.FreeStyle;
                bodyComponent.Rgdbody2D.AddForce(bulletVelocity * 20f);
                EnSwim();
                break;
            case CharactorStatus.FreeStyle:
                break;
            default:
                break;
        }
        bulletScript.Remove();
        ((TrunkComponent)bodyComponent).Shooted(bulletScript.transform);
    }
    /// <summary>
    /// The first thigh hit, or one after a trunk hit, plays thigh_shoot and slides the figure 0.5
    /// units in 0.2 s. A second thigh hit ragdolls the figure with a push on the struck thigh.
    /// Unlike head and trunk hits, thigh hits never call EnSwim.
    /// </summary>
    private void ThighHited(Transform thigh,Bullet bulletScript,Vector2 bulletVelocity)
    {
        switch (status)
        {
            case CharactorStatus.Begining:
                animator.Play("thigh_shoot");
                status = CharactorStatus.ThighShoot;
                float blendX = (playerType == PlayerType.Player) ? -0.5f : 0.5f;
                transform.DOBlendableMoveBy(new Vector3(blendX, 0f, 0f), 0.2F);
                break;
            case CharactorStatus.TrunkUpShoot:
            case CharactorStatus.TrunkDownShoot:
                animator.Play("thigh_shoot");
                status = CharactorStatus.ThighShoot;
                float blendX1 = (playerType == PlayerType.Player) ? -0.5f : 0.5f;
                transform.DOBlendableMoveBy(new Vector3(blendX1, 0f, 0f), 0.2F);
                break;
            case CharactorStatus.ThighShoot:
                SetKinematic(false);
                DisableAnimator();
                status = CharactorStatus.FreeStyle;
                thigh.GetComponent<BodyComponent>().Rgdbody2D.AddForce(bulletVelocity * 20F);
                break;
            case CharactorStatus.FreeStyle:
                break;
            default:
                break;
        }
        bulletScript.Remove();
        thigh.GetComponent<BodyComponent>().Shooted(bulletScript.transform);
    }
    /// <summary>
    /// Arm hits never change status. While not ragdolled, the nearest ArmController above the limb
    /// handles the reaction itself.
    /// </summary>
    private void UpLimbHited(Transform upLimb ,Bullet bulletScript, Vector2 bulletVelocity)
    {
        if (status != CharactorStatus.FreeStyle)
        {
            ArmController controller = upLimb.GetComponentInParent<ArmController>();
            controller.Hited();
        }
        bulletScript.Remove();
        upLimb.GetComponent<BodyComponent>().Shooted(bulletScript.transform);
        
    }
    /// <summary>
    /// Any shin or shoe hit outside FreeStyle ragdolls the figure immediately, with a weaker push
    /// of four times the bullet velocity on the struck part.
    /// </summary>
    private void DownLimbHited(Transform downLimb,Bullet bulletScript, Vector2 bulletVelocity)
    {
        if (status != CharactorStatus.FreeStyle)
        {
            status = CharactorStatus.FreeStyle;
            SetKinematic(false);
            DisableAnimator();
            downLimb.GetComponent<BodyComponent>().Rgdbody2D.AddForce(bulletVelocity * 4);
        }
        bulletScript.Remove();
        downLimb.GetComponent<BodyComponent>().Shooted(bulletScript.transform);
    }
    /// <summary>
    /// The isDead guard makes repeated lethal BloodCount sets run this body once. It hands control
    /// of the arms over, releases the body to physics and unfreezes the hip, then tells the other
    /// side to play its idle reaction.
    /// </summary>
    private void Dead()
    {
        if (isDead)
        {
            return;
        }
        frontArmController.SetActive();
        backArmController.SetActive();
        SetKinematic(false);
        DisableAnimator();
        isDead = true;
        ((HipComponent)hipComponent).DeFreenzeHip();
        //如果玩家死了，敌人即可得休闲指数
        if (playerType == PlayerType.Player)
        {
            // The other side's CasualAction blocks its input and front-arm fire, and plays the
            // idle animation only if that side is still at full health.
            DataCenter.Instance.enemyController.CasualAction();
        }
        else if (playerType == PlayerType.Enemy)
        {
            DataCenter.Instance.playerController.CasualAction();
        }
    }

    /// <summary>
    /// 判断动画机当前循环完没
    /// </summary>
    private bool AnimatorIsPlaying() {
        return animator.enabled && (animator.GetCurrentAnimatorStateInfo(0).length > animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
    }
    private void StopAnimator()
    {
 
        animator.StopPlayback();
    }
    private void DisableAnimator()
    {
        animator.enabled = false;
    }
    private void EnableAnimator()
    {
        animator.enabled = true;
    }
    /// <summary>
    /// CancelInvoke then Invoke restarts the timer, so hits 0.5 s apart keep isSwim true until one
    /// second after the last one. Invoke finds DeSwim by its string name, so renaming that method
    /// stops the reset without a compile error.
    /// </summary>
    private void EnSwim()
    {
        CancelInvoke("DeSwim");
        Invoke("DeSwim", 1F);
        isSwim = true;
    }
    private void DeSwim()
    {
        isSwim = false;
    }

    public bool IsDead
    {
        get
        {
            return isDead;
        }

    }

    public bool IsSwim
    {
        get
        {
            return isSwim;
        }
    }

    public bool TouchEnable
    {
        get
        {
            return touchEnable;
        }
        set
        {
            touchEnable = value;
        }
    }
    public bool UiCovered
    {
        get
        {
            return uiCovered;
        }
        set
        {
            uiCovered = value;
        }
    }

    /// <summary>
    /// Must run before BloodCount is set, since the setter writes to bloodProgressBar. The front
    /// arm is initialised with true and the back arm with false. Leaving ac at its default of 0
    /// gives no head shots and the widest aiming bands.
    /// </summary>
    public void Init(LevelType lt,float ftime,int speed,Image bloodProgress,Text bulletCountText,int cid,int ac=0)
    {
        charactorId = cid;
        levelType = lt;
        frontArmController.Init(lt,this, ftime, speed, true, bulletCountText);
        backArmController.Init(lt,this, ftime, speed, false, bulletCountText);
        if (playerType == PlayerType.Player)
        {
            bodyLayerId = Utility.PlayerBodyLayerId;
        }
        else if(playerType == PlayerType.Enemy)
        {
            
            bodyLayerId = Utility.EnemyBodyLayerId;
        }
        Utility.SetLayerId(transform,bodyLayerId);
        AccuracyLevel = ac;
        // This uses integer division: with MaxAccuracyLevel 3 the step is 33, so level 3 gives a
        // 99 percent head chance, not 100.
        HeadShootChance = ac * (100 / Utility.MaxAccuracyLevel);
        BodyShootChance = 100 - HeadShootChance;
        HeadShootShift = Utility.MaxHeadBlank-ac * (Utility.MaxHeadBlank/Utility.MaxAccuracyLevel);
        BodyShootShift = Utility.MaxBodyBlank - ac * (Utility.MaxBodyBlank / Utility.MaxAccuracyLevel);
        bloodProgressBar = bloodProgress;
    }

    /// <summary>
    /// Unity calls Start once before the first Update, so arm_position and the kinematic setup
    /// exist before Update reads them.
    /// </summary>
    void Start () {
        mainCamera = Camera.main;
        SpriteRenderer[] renders = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < renders.Length; i++)
        {
            // Doubling spreads the original orders apart, so 1, 2 and 3 become 2, 4 and 6, and
            // every odd order is unused by the original parts.
            renders[i].sortingOrder = renders[i].sortingOrder * 2;
        }
        // All parts receive AddPhysics before any AddJoint call. Merging the two loops would let a
        // part's AddJoint run before later parts had their physics added.
        bodyComponentArray = GetComponentsInChildren<BodyComponent>();
        for (int i = 0; i < bodyComponentArray.Length; i++)
        {
            bodyComponentArray[i].AddPhysics(this, needPhysics);
        }
        if (needPhysics)
        {
            for (int i = 0; i < bodyComponentArray.Length; i++)
            {
                bodyComponentArray[i].AddJoint();
            }
        }
        
        armPositionTransform = bodyComponent.transform.Find("arm_position");
        // Freezes every non-arm rigidbody so the animator drives the pose until a hit releases it.
        SetKinematic(true);
        bloodCount = Utility.BloodCount;
        // The key includes the profile's user id, so FirstPlaySet runs once per profile in this
        // device's PlayerPrefs, and the stored 1 blocks later runs.
        string key = Utility.FIRST_PLAY + "/" + DataCenter.Instance.CurrentProfile.userid;
        if (!PlayerPrefs.HasKey(key))
        {
            FirstPlaySet();
            PlayerPrefs.SetInt(key,1);
        }
    }

    void Update () {
        // Arms follow arm_position every frame, even when dead or blocked, so they stay attached
        // to the moving body.
        frontArmController.UpdatePosition(armPositionTransform.position);
        backArmController.UpdatePosition(armPositionTransform.position);
        // Aiming and firing input stop when dead, when touch is disabled, or while a UI covers the
        // scene.
        if (isDead||!touchEnable||uiCovered)
        {
            return;
        }
        if (playerType == PlayerType.Player)
        {
            // A fresh press calls DrawGun with true and holding calls it with false. Releasing the
            // button does nothing here.
            if (Input.GetMouseButtonDown(0))
            {
                OnMouseDown();
            }
            else if (Input.GetMouseButton(0))
            {
                OnMouseMove();
            }
            else if (Input.GetMouseButtonUp(0))
            {
            }
        }
        else
        {
            // The enemy rolls a new random target every frame and calls DrawGun with true each
            // time.
            Vector3 position = GetShootPosition();
            frontArmController.DrawGun(position, true);
            backArmController.DrawGun(position, true);
        }
    }

    private void OnMouseDown()
    {
        if(isDead){
            return;
        }
        Vector3 position = ScreenToWorld(Input.mousePosition);
        frontArmController.DrawGun(position,true);
        backArmController.DrawGun(position,true);
    }

    private void OnMouseMove()
    {
        if(playerType==PlayerType.Enemy|| isDead){
            return;
        }
        Vector3 position = ScreenToWorld(Input.mousePosition);
        frontArmController.DrawGun(position,false);
        backArmController.DrawGun(position,false);
    }

    /// <summary>
    /// Walks the hierarchy from this root and sets isKinematic on every Rigidbody2D it finds. When
    /// it reaches an arm transform it stops there, so nothing below the arms is changed.
    /// </summary>
    public void SetKinematic(bool value)
    {
        SetKinematic(transform, value);
    }

    private void SetKinematic(Transform tf, bool value)
    {
        if (tf == backArmTransform || tf == frontArmTransform)
        {
            return;
        }
        Rigidbody2D rigidbody2d = tf.gameObject.GetComponent<Rigidbody2D>();
        if (rigidbody2d != null)
        {
            rigidbody2d.isKinematic = value;
        }
        foreach (Transform child in tf)
        {
            SetKinematic(child, value);
        }
    }

    private Vector3 ScreenToWorld(Vector3 tAxis)
    {
        // ScreenToWorldPoint needs a depth from the camera, so the mouse point is projected at
        // Utility.CameraDistance.
        tAxis.z = Utility.CameraDistance;
        Vector3 point = mainCamera.ScreenToWorldPoint(tAxis);
        return point;
    }

    /// <summary>
    /// 得到和最中间位置的身体部件的位置
    /// </summary>
    /// <returns>The middle component position.</returns>
    public float GetMaxBodyPosition(){
        float position=0f;
        if (playerType == PlayerType.Player)
        {
            position = float.MaxValue;
            if (position > headComponent.transform.position.x)
            {
                position = headComponent.transform.position.x;
            }
            if (position > backThighComponent.transform.position.x)
            {
                position = backThighComponent.transform.position.x;
            }
            if (position > frontThighComponent.transform.position.x)
            {
                position = frontThighComponent.transform.position.x;
            }
        }
        else
        {
            position = float.MinValue;
            if (position < headComponent.transform.position.x)
            {
                position = headComponent.transform.position.x;
            }
            if (position < backThighComponent.transform.position.x)
            {
                position = backThighComponent.transform.position.x;
            }
            if (position < frontThighComponent.transform.position.x)
            {
                position = frontThighComponent.transform.position.x;
            }
        }

        return position;
    }

    /// <summary>
    /// Blocks input and sets the front arm's AllowFire to false; the back arm's flag is not
    /// changed. Both arms play the idle action only while health is at or above Utility.BloodCount,
    /// meaning no damage has been taken.
    /// </summary>
    public void CasualAction(){
        touchEnable = false;
        frontArmController.AllowFire = false;
        if (bloodCount >= Utility.BloodCount)
        {
            frontArmController.CasualAction();
            backArmController.CasualAction();
        }
    }
    /// <summary>
    /// Swaps in a walking animator controller from Resources for Man or Woman, leaving the
    /// controller unchanged for any other SkType. It applies the player body layer whatever the
    /// playerType, and returns the animator so the caller can drive it.
    /// </summary>
    public Animator ShowOnStartGameScene()
    {
        if (SkType == SkeletonType.Man)
        {
            animator.runtimeAnimatorController = Resources.Load("animation/walk/man_walk") as RuntimeAnimatorController;
        }
        else if (SkType == SkeletonType.Woman)
        {
            animator.runtimeAnimatorController = Resources.Load("animation/walk/woman_walk") as RuntimeAnimatorController;
        }
        needPhysics = false;
        Utility.SetLayerId(transform, Utility.PlayerBodyLayerId);
        return animator;
    }
    /// <summary>
    /// Moves every child sprite onto the UI sorting layer so the figure draws in the character
    /// select screen, and clears needPhysics.
    /// </summary>
    public void ShowOnSelectCharactorUI()
    {
        needPhysics = false;
        SpriteRenderer[] renders = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < renders.Length; i++)
        {
            renders[i].sortingLayerID = Utility.GunFighterInUISortingLayer;
        }
    }

    public int CharactorId
    {
        get
        {
            return charactorId;
        }
    }

    /// <summary>
    /// 被子弹击中的总次数
    /// </summary>
    /// <value>The bullet hited count.</value>
    public int BulletHitedCount
    {
        get
        {
            return bulletHitedCount;
        }
        set
        {
            bulletHitedCount = value;
        }
    }

    public int BulletShootBottleCount
    {
        get
        {
            return bulletShootBottleCount;
        }
        set
        {
            bulletShootBottleCount = value;
        }
    }

    public float BloodCount
    {
        get
        {
            return bloodCount;
        }
        set
        {
            bloodCount = value;
            // The bar is out of Utility.BloodCount: 45 gives a fill of 0.45. Values below zero call
            // Dead and refresh the duel status on every set.
            float porcent = bloodCount / Utility.BloodCount;
            bloodProgressBar.fillAmount = porcent;
            if (bloodCount <= 0f)
            {
                Dead();
                MainGameUIManager.Instance.UpdateDuelStatus();
            }
        }
    }

    public LevelType LevelType
    {
        get
        {
            return levelType;
        }
    }

    public void FirstPlaySet()
    {
        // Calls FirstSet on every gun in the hierarchy and on the first hat found, if there is
        // one.
        GunComponent[] guns = GetComponentsInChildren<GunComponent>();
        for (int i = 0; i < guns.Length; i++)
        {
            guns[i].FirstSet();
        }
        HatComponent hat = GetComponentInChildren<HatComponent>();
        if (hat != null)
        {
            hat.FirstSet();
        }
    }

    public void OnChoseGunFighter()
    {
        // Flags each gun and the first hat found as shown on the character chooser.
        GunComponent[] guns = GetComponentsInChildren<GunComponent>();
        for (int i = 0; i < guns.Length; i++)
        {
            guns[i].isChoseCharactor = true;
        }
        HatComponent hat = GetComponentInChildren<HatComponent>();
        if (hat != null)
        {
            hat.isChoseCharactor = true;
        }
    }

    /// <summary>
    /// Plays a coin burst at the given position and adds the same count to both the profile's coin
    /// and current XP, then refreshes the UI.
    /// </summary>
    public void AddCoinAndXp(int count,Vector3 position)
    {
        EffectManager.Instance.PlayCoinBurst(count, position);
        Profile profile = DataCenter.Instance.CurrentProfile;
        profile.coin += count;
        profile.currentXp += count;
        MainGameUIManager.Instance.RefreshCoinAndXp();
    }

    /// <summary>
    /// 有骨艮的地方都插上飞刀吧。
    /// </summary>
    public void AddKnife(Transform woundTransform,int sortingOrder,bool isBack)
    {
        GameObject knife = new GameObject();
        knife.transform.SetParent(woundTransform);
        knife.transform.localScale = Vector3.one * 0.4f;
        knife.transform.localRotation = Quaternion.Euler(new Vector3(0,0,-90));
        SpriteRenderer knifeRender = knife.AddComponent<SpriteRenderer>();
        knifeRender.sprite = DataCenter.Instance.knifeHalfSprite;
        knifeRender.sortingOrder = sortingOrder;
        // Back-side wounds place the knife at -0.375 on the local x axis and flip it vertically.
        // Front-side wounds use +0.375 and no flip.
        if (isBack)
        {
            knife.transform.localPosition = new Vector3(-0.375f, 0f, 0f);
            knifeRender.flipY = true;
        }
        else
        {
            knife.transform.localPosition = new Vector3(0.375f, 0f, 0f);
        }
    }

    /// <summary>
    /// Picks one of four consecutive ToneType values: the int Random.Range gives 0 to 3, and this
    /// is added to a base chosen by charactorId. Id 2 with a roll of 3 plays tone 49. Ids not
    /// listed in the matching switch play nothing.
    /// </summary>
    public void ShotYell()
    {
        ToneType toneType;
        int i = UnityEngine.Random.Range(0, 4);
        if (SkType == SkeletonType.Man)
        {
            switch (charactorId)
            {
                // Ids 0 and 16 share the same base, so they use the same four tones.
                case 0:
                    {
                        toneType = (ToneType)(i + 50);
                        AudioManager.Instance.PlayTone(toneType);
                        break;
                    }
                case 2:
                    {
                        toneType = (ToneType)(i + 46);
                        AudioManager.Instance.PlayTone(toneType);
                        break;
                    }
                case 4:
                    {
                        toneType = (ToneType)(i + 54);
                        AudioManager.Instance.PlayTone(toneType);
                        break;
                    }
                case 7:
                    {
                        toneType = (ToneType)(i + 62);
                        AudioManager.Instance.PlayTone(toneType);
                        break;
                    }
                case 9:
                    {
                        toneType = (ToneType)(i + 58);
                        AudioManager.Instance.PlayTone(toneType);
                        break;
                    }
                case 10:
                    {
                        toneType = (ToneType)(i + 78);
                        AudioManager.Instance.PlayTone(toneType);
                        break;
                    }
                case 11:
                    {
                        toneType = (ToneType)(i + 74);
                        AudioManager.Instance.PlayTone(toneType);
                        break;                        
                    }
                case 12:
                    {
                        toneType = (ToneType)(i + 70);
                        AudioManager.Instance.PlayTone(toneType);
                        break;
                        
                    }
                case 15:
                    {
                        toneType = (ToneType)(i + 66);
                        AudioManager.Instance.PlayTone(toneType);
                        break;
                       
                    }
                case 16:
                    {
                        toneType = (ToneType)(i + 50);
                        AudioManager.Instance.PlayTone(toneType);
                        break;
                    }
            } 
        }
        else
        {
            // Every SkType other than Man lands here and is matched only against ids 1, 3, 5, 6,
            // 8, 13 and 14.
            switch (charactorId)
            {
                case 1:
                case 3:
                case 5:
                    {
                        toneType = (ToneType)(i + 38);
                        AudioManager.Instance.PlayTone(toneType);
                        break;
                    }
                case 6:
                case 8:
                case 13:
                case 14:
                    {
                        toneType = (ToneType)(i + 42);
                        AudioManager.Instance.PlayTone(toneType);
                        break;
                    }
            }      
        }      
    }
}
