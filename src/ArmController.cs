/*
 * Drives one character's arm. In normal levels it aims and fires a gun; in the bottle, knife and
 * apple levels it throws those objects instead. Init supplies the level type, owner, bullet prefab
 * and per-skeleton pose offsets, and Start reads that level type, so Init is expected to run
 * before Start. A normal-level shot first swings the arm toward the target, bends the limbs into a
 * firing pose and then fires. Later shots aim directly, with allowFire re-opened by the recoil
 * sequence after fireInterval. SetActive turns the arm into a one-way ragdoll, after which aiming,
 * firing and position following stop.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class ArmController : MonoBehaviour
{
    public Transform bigArmTransform;
    public Transform foreArmTransform;
    public Transform handTransform;
    public Transform gunTransform;
    public Transform bulletBornTransform;
    public Animator animator;

    /// <summary>
    /// Degrees each limb kicks during the recoil sequence; the sign depends on whether the owner is
    /// the player or the enemy.
    /// </summary>
    private static float FireShift = 10f;
    private PlayerController playerController;
    /// <summary>
    /// Pose offsets for the first shot, chosen per skeleton type in Init and applied once when the
    /// arm reaches its firing pose.
    /// </summary>
    private float bigArmStartFireShift;
    private float foreArmStartFireShift;
    private float handArmStartFireShift;
    /// <summary>
    /// Rest-pose limb angles captured in Init; CasualAction tweens back to them.
    /// </summary>
    private float bigArmRotateStartZ;
    private float foreArmRotateStartZ;
    private float handRotateStartZ;


    /// <summary>
    /// Current limb angles, captured once the firing pose is reached; each recoil kicks away from
    /// them and returns to them.
    /// </summary>
    private float bigArmRotateZ;
    private float foreArmRotateZ;
    private float handRotateZ;


    private PlayerType playerType;//指向哪个玩家的

    [HideInInspector]
    public HingeJoint2D bigArmJoint;
    [HideInInspector]
    public HingeJoint2D foreArmJoint;
    [HideInInspector]
    public FixedJoint2D handJoint;
    [HideInInspector]
    public FixedJoint2D gunJoint;

    private Quaternion armStartRotation;
    /// <summary>
    /// Vector from the arm pivot to the muzzle, taken in Start. Aiming rotates this vector onto the
    /// pivot-to-target direction. It stays zero if there is no muzzle transform.
    /// </summary>
    private Vector3 armRotateBaseVector3 = Vector3.zero;

    /// <summary>
    /// Duration of the first swing toward the target, set in Init.
    /// </summary>
    private float startFireTime;
    /// <summary>
    /// False until the first swing finishes; it selects between the slow first-shot path and the
    /// direct aiming path in DrawGun.
    /// </summary>
    private bool isStartFire;

    /// <summary>
    /// Delay after a shot before allowFire is set true again.
    /// </summary>
    private float fireInterval;

    public bool AllowFire
    {
        set
        {
            allowFire = value;
        }
        get
        {
            return allowFire;
        }
    }

    private bool allowFire=true;

    private int bulletCount;
    public int BulletCount
    {
        get
        {
            return bulletCount;
        }
    }
    private int bulletSpeedFractor;
    public int BulletTotalCount
    {
        get
        {
            return bulletTotalCount;
        }
    }
    private int bulletTotalCount;

    private Bullet bulletPrefab;

    private ToneType gunShootSound;

    private Text bulletCountText;

    public bool IsKinematic
    {
        get
        {
            return isKinematic;
        }
    }
    /// <summary>
    /// True until SetPhysics2DActive hands the limbs over to physics; it never becomes true again.
    /// </summary>
    private bool isKinematic = true;

    public bool HaveGun
    {
        get
        {
            return haveGun;
        }
    }
    private bool haveGun;

    /// <summary>
    /// Blocks further throws until SetThrowable clears it after throwInterval.
    /// </summary>
    private bool throwDisable;

    private int throwCount;
    public int ThrowCount
    {
        get
        {
            return throwCount;
        }
    }
    private float throwInterval;

    private LevelType levelType;
    // Use this for initialization
    void Start()
    {
        if(bulletBornTransform != null)
        {
            armRotateBaseVector3 = bulletBornTransform.position - transform.position;
        }
        armStartRotation = transform.rotation;
        // Throw count and interval come from the UI manager only in the three throwing levels; in
        // other levels they stay zero.
        if (levelType == LevelType.ShootTheBottle|| levelType == LevelType.ShootTheKnife|| levelType == LevelType.ShootTheApple)
        {
            if (MainGameUIManager.Instance != null)
            {
                throwCount = MainGameUIManager.Instance.throwCount;
                throwInterval = MainGameUIManager.Instance.throwTime;
            }
        }
    }

    public void Init(LevelType lt,PlayerController pc,float ft, int speedFractor,bool hgun,Text bct)
    {
        levelType = lt;
        playerController = pc;
        startFireTime = ft;
        playerType = pc.playerType;
        bulletSpeedFractor = speedFractor;
        haveGun = hgun;
        bulletCountText = bct;

        // Any other player type leaves bulletPrefab unassigned.
        if (pc.playerType == PlayerType.Player)
        {
            bulletPrefab = DataCenter.Instance.playerBulletPrefab;
        }
        else if(pc.playerType == PlayerType.Enemy)
        {
            bulletPrefab = DataCenter.Instance.enemyBulletPrefab;
        }

        switch (pc.SkType)
        {
            case SkeletonType.Man:
                bigArmStartFireShift = Utility.ManBigarmFireShift;
                foreArmStartFireShift = Utility.ManForeArmFireShift;
                handArmStartFireShift = Utility.ManHandFireShift;
                break;
            case SkeletonType.Woman:
                bigArmStartFireShift = Utility.WomanBigarmFireShift;
                foreArmStartFireShift = Utility.WomanForeArmFireShift;
                handArmStartFireShift = Utility.WomanHandFireShift;
                break;
        }

        bigArmRotateStartZ = bigArmTransform.localRotation.eulerAngles.z;
        foreArmRotateStartZ = foreArmTransform.localRotation.eulerAngles.z;
        handRotateStartZ = handTransform.localRotation.eulerAngles.z;
    }

    /// <summary>
    /// Plays a recoil kick lasting 0.1 s: the big arm turns one way while the forearm and hand turn
    /// the other for 0.05 s, then all return to their captured angles. The callback is inserted at
    /// fireInterval, so it can fire before the kick ends if the interval is below 0.1 s, and a
    /// longer interval stretches the sequence. For example, with an interval of 0.5 the callback
    /// runs 0.5 s after the shot.
    /// </summary>
    void Fire(float fireInterval, Action callback)
    {
        var sequence = DOTween.Sequence();
        if (playerType == PlayerType.Player)
        {
            sequence.Append(bigArmTransform.DOLocalRotate(new Vector3(0f, 0f, bigArmRotateZ - FireShift), 0.05f, RotateMode.Fast))
                .Append(bigArmTransform.DOLocalRotate(new Vector3(0f, 0f, bigArmRotateZ), 0.05f, RotateMode.Fast))
                .Insert(0f, foreArmTransform.DOLocalRotate(new Vector3(0f, 0f, foreArmRotateZ + FireShift), 0.05f, RotateMode.Fast))
                .Insert(0.05f, foreArmTransform.DOLocalRotate(new Vector3(0f, 0f, foreArmRotateZ), 0.05f, RotateMode.Fast))
                .Insert(0f, handTransform.DOLocalRotate(new Vector3(0f, 0f, handRotateZ + FireShift), 0.05f, RotateMode.Fast))
                .Insert(0.05f, handTransform.DOLocalRotate(new Vector3(0f, 0f, handRotateZ), 0.05f, RotateMode.Fast))
                .InsertCallback(fireInterval, () =>
                {
                    callback();
                });
        }
        else
        {
            sequence.Append(bigArmTransform.DOLocalRotate(new Vector3(0f, 0f, bigArmRotateZ + FireShift), 0.05f, RotateMode.Fast))
                .Append(bigArmTransform.DOLocalRotate(new Vector3(0f, 0f, bigArmRotateZ), 0.05f, RotateMode.Fast))
                .Insert(0f, foreArmTransform.DOLocalRotate(new Vector3(0f, 0f, foreArmRotateZ - FireShift), 0.05f, RotateMode.Fast))
                .Insert(0.05f, foreArmTransform.DOLocalRotate(new Vector3(0f, 0f, foreArmRotateZ), 0.05f, RotateMode.Fast))
                .Insert(0f, handTransform.DOLocalRotate(new Vector3(0f, 0f, handRotateZ - FireShift), 0.05f, RotateMode.Fast))
                .Insert(0.05f, handTransform.DOLocalRotate(new Vector3(0f, 0f, handRotateZ), 0.05f, RotateMode.Fast))
                .InsertCallback(fireInterval, () =>
                {
                    callback();
                });
        }
    }


    /// <summary>
    /// Spends one bullet, spawns it at the muzzle and starts the recoil, whose callback re-allows
    /// firing.
    /// </summary>
    void Fire(Vector3 worldPosition)
    {
        bulletCount--;
        bulletCountText.text = bulletCount+"";

        //生成子弹
        Bullet bullet = GameObject.Instantiate(bulletPrefab);

        bullet.transform.position = bulletBornTransform.position;

        // Points the bullet's local x-axis from the arm pivot toward the target.
        var toTargetRotation = Quaternion.FromToRotation(Vector3.right, (worldPosition - transform.position));
        bullet.transform.rotation = toTargetRotation;

        // The launch direction follows the arm's actual pivot-to-muzzle orientation, not the exact
        // target direction.
        bullet.velocityBase = (bulletBornTransform.position - transform.position).normalized;

        bullet.Init(bulletSpeedFractor);

        // The z angle of the aim is reused to orient the muzzle-flash effect.
        var z = toTargetRotation.eulerAngles.z;

        Fire(fireInterval, () =>
        {
            AllowFire = true;
        });


        EffectManager.Instance.PlayEffect(EffectManager.EffectType.Pistol_Shoot, null, bulletBornTransform.position, Quaternion.Euler(new Vector3(-z, 90f, 0f)));

        AudioManager.Instance.PlayTone(gunShootSound);
    }

    /// <summary>
    /// Follows the given position only while kinematic; after the ragdoll switch, physics owns the
    /// arm.
    /// </summary>
    public void UpdatePosition(Vector3 position)
    {
        if (isKinematic)
        {
            transform.position = position;
        }
    }

    public void DrawGun(Vector3 worldPosition, bool fire = false)
    {
        // Outside normal levels a gun blocks throwing entirely; otherwise one throw starts per
        // call while throwDisable is clear, matching the level type.
        if (levelType != LevelType.NormalLevel)
        {
            //非正常关卡下不应该有能枪，或者已经发射过暗器了
            if (haveGun)
            {
                return;
            }
            else if (levelType == LevelType.ShootTheBottle && !throwDisable) 
            {
                throwDisable = true;
                ThrowBottle();
            }
            else if (levelType == LevelType.ShootTheKnife && !throwDisable)
            {
                throwDisable = true;
                //投掷飞镖
                ThrowKnife();
            }
            else if (levelType == LevelType.ShootTheApple && !throwDisable)
            {
                throwDisable = true;
                ThrowApple();
            }
            return;
        }

        //正常关卡下
        if (!isKinematic || !haveGun)
            return;

        // First shot: the arm swings toward the target over startFireTime, and only then does the
        // firing pose and the shot follow. A call without fire does nothing in this state.
        if (!isStartFire)
        {
            if (fire && allowFire)
            {
                allowFire = false;

                if (playerController.playerType == PlayerType.Player)
                {
                    // Only the player's first shot records its start time on the UI manager.
                    MainGameUIManager.Instance.StartFireTime = Time.time;
                }

                // The target rotation is the start rotation combined with the turn that carries
                // the pivot-to-muzzle vector onto the pivot-to-target vector; only its z angle is
                // tweened.
                var toTargetRotation = Quaternion.FromToRotation(armRotateBaseVector3, (worldPosition - transform.position));
                transform.DORotate(new Vector3(0f, 0f, (armStartRotation * toTargetRotation).eulerAngles.z), startFireTime, RotateMode.Fast)
                    .OnComplete(() =>
                    {
                        isStartFire = true;

                        // These angles are the base for the pose offsets applied just below.
                        bigArmRotateZ = bigArmTransform.localRotation.eulerAngles.z;
                        foreArmRotateZ = foreArmTransform.localRotation.eulerAngles.z;
                        handRotateZ = handTransform.localRotation.eulerAngles.z;

                        if (playerType == PlayerType.Player)
                        {
                            bigArmTransform.DOLocalRotate(new Vector3(0f, 0f, bigArmRotateZ+ bigArmStartFireShift), 0.2f, RotateMode.Fast);
                            foreArmTransform.DOLocalRotate(new Vector3(0f, 0f, foreArmRotateZ- foreArmStartFireShift), 0.2f, RotateMode.Fast);
                            handTransform.DOLocalRotate(new Vector3(0f, 0f, handRotateZ + handArmStartFireShift), 0.2f, RotateMode.Fast)
                                .OnComplete(() =>
                                 {
                                     // Angles are re-captured after the pose offsets, so later
                                     // recoils return to the firing pose rather than to the
                                     // pre-pose angles.
                                     bigArmRotateZ = bigArmTransform.localRotation.eulerAngles.z;
                                     foreArmRotateZ = foreArmTransform.localRotation.eulerAngles.z;
                                     handRotateZ = handTransform.localRotation.eulerAngles.z;

                                     // Rechecked because the gun can be knocked off during the
                                     // swing and pose tweens.
                                     if (haveGun)
                                     {
                                         Fire(worldPosition);
                                     }
                                 });

                        }
                        else
                        {
                            bigArmTransform.DOLocalRotate(new Vector3(0f, 0f, bigArmRotateZ - bigArmStartFireShift), 0.2f, RotateMode.Fast);
                            foreArmTransform.DOLocalRotate(new Vector3(0f, 0f, foreArmRotateZ + foreArmStartFireShift), 0.2f, RotateMode.Fast);
                            handTransform.DOLocalRotate(new Vector3(0f, 0f, handRotateZ - handArmStartFireShift), 0.2f, RotateMode.Fast)
                                .OnComplete(() =>
                                {
                                    bigArmRotateZ = bigArmTransform.localRotation.eulerAngles.z;
                                    foreArmRotateZ = foreArmTransform.localRotation.eulerAngles.z;
                                    handRotateZ = handTransform.localRotation.eulerAngles.z;

                                    if (haveGun)
                                    {
                                        Fire(worldPosition);
                                    }
                                });
                        }
                    });

            }
        }
        else
        {
            // While swimming, the aim point is raised by a random 16 to 20 units.
            if (playerController.IsSwim)
            {
                worldPosition += Vector3.up * UnityEngine.Random.Range(16f, 20f);
            }

            // The enemy turns its arm only when it actually shoots; the player's arm below tracks
            // the target on every call.
            if (playerType == PlayerType.Enemy)
            {
                if (fire && allowFire && bulletCount>0)
                {
                    allowFire = false;

                    var toTargetRotation = Quaternion.FromToRotation(armRotateBaseVector3, (worldPosition - transform.position));
                    transform.rotation = armStartRotation * toTargetRotation;
                    Fire(worldPosition);
                }
            }
            else
            {
                var toTargetRotation = Quaternion.FromToRotation(armRotateBaseVector3, (worldPosition - transform.position));
                transform.rotation = armStartRotation * toTargetRotation;

                if (fire && allowFire && bulletCount > 0)
                {
                    allowFire = false;
                    Fire(worldPosition);
                }
                // Each press made with the gun empty plays the empty-gun tone once.
                else if (fire && bulletCount <= 0)
                {
                    AudioManager.Instance.PlayTone(ToneType.noammo);
                }
            }
        }
    }

    /// <summary>
    /// Knocks the arm 50 degrees away when hit, choosing the direction from the current z angle (0
    /// to 360). For the player, 30 becomes -20 and 300 becomes 350; for the enemy, whose threshold
    /// is 270, 200 becomes 150 and 300 becomes 350. InOutBack overshoots slightly. This does
    /// nothing once the arm is a ragdoll.
    /// </summary>
    public void Hited()
    {
        if (!isKinematic)
            return;

        float hitTargetRotationZ = 0f;
        float selfRotateZ = transform.localRotation.eulerAngles.z;

        if (playerType == PlayerType.Player)
        {
            if (selfRotateZ < 90f)
            {
                hitTargetRotationZ = selfRotateZ - 50f;
            }
            else
            {
                hitTargetRotationZ = selfRotateZ + 50f;
            }
        }
        else if(playerType ==  PlayerType.Enemy)
        {
            if (selfRotateZ < 270f)
            {
                hitTargetRotationZ = selfRotateZ - 50f;
            }
            else
            {
                hitTargetRotationZ = selfRotateZ + 50f;
            }
        }

        transform.DOLocalRotate(new Vector3(0f, 0f, hitTargetRotationZ), 0.1f, RotateMode.Fast).SetEase(Ease.InOutBack);

    }

    public void GunOff()
    {
        // Cleared before SetActive so that the gun joint stays disabled when the limbs are handed
        // to physics.
        haveGun = false;
        SetActive();
        MainGameUIManager.Instance.UpdateDuelStatus();
    }

    public void SetActive()
    {
        SetPhysics2DActive();
    }

    /// <summary>
    /// A one-way switch to ragdoll: every child Rigidbody2D becomes dynamic and the limb joints are
    /// enabled. The guard makes repeated calls do nothing.
    /// </summary>
    private void SetPhysics2DActive()
    {
        if (!isKinematic)
            return;

        isKinematic = false;
        var rigidBodies = transform.GetComponentsInChildren<Rigidbody2D>();
        for (var i = 0; i < rigidBodies.Length; i++)
        {
            rigidBodies[i].isKinematic = false;
        }

        bigArmJoint.enabled = true;
        foreArmJoint.enabled = true;
        handJoint.enabled = true;

        if (haveGun && gunJoint != null)
            gunJoint.enabled = true;

    }

    /// <summary>
    /// An idle animation, only for an armed arm with an animator. Over 0.3 s it tweens the arm back
    /// to its start rotation and the limbs back to their rest angles, then at 0.4 s plays one of
    /// three casual clips.
    /// </summary>
    public void CasualAction()
    {
        if (!haveGun)
            return;

        if(animator != null)
        {
            animator.enabled = true;
        }
        else
        {
            return;
        }

        var sequence = DOTween.Sequence();
        sequence.Append(transform.DOLocalRotate(new Vector3(0f, 0f, armStartRotation.eulerAngles.z), 0.3f, RotateMode.Fast))
            .Insert(0f, bigArmTransform.DOLocalRotate(new Vector3(0f, 0f, bigArmRotateStartZ), 0.3f, RotateMode.Fast))
            .Insert(0f, foreArmTransform.DOLocalRotate(new Vector3(0f, 0f, foreArmRotateStartZ), 0.3f, RotateMode.Fast))
            .Insert(0f, handTransform.DOLocalRotate(new Vector3(0f, 0f, handRotateStartZ), 0.3f, RotateMode.Fast))
            .InsertCallback(0.4f, () =>
            {
                // Integer Random.Range excludes the upper bound, so index is 1, 2 or 3 and the
                // default case is never taken.
                var index = UnityEngine.Random.Range(1, 4);
                switch (index)
                {
                    case 1:
                        animator.Play("arm_player_casual1");
                        break;
                    case 2:
                        animator.Play("arm_player_casual2");
                        break;
                    case 3:
                        animator.Play("arm_player_casual3");
                        break;
                    default:
                        break;
                }
            });
    }
    public void SetGunDetail(Gun inuseGun)
    {
        fireInterval = inuseGun.interval;
        // A new gun refills the magazine, so the remaining and total counts start equal.
        bulletCount = inuseGun.bulletCount;
        bulletTotalCount = inuseGun.bulletCount;
        // Maps gun id to one of 13 consecutive shot tones starting at gunshot1; for example id 20
        // gives gunshot8.
        gunShootSound = (ToneType)(inuseGun.id % 13 + (int)ToneType.gunshot1);

        if (bulletCountText != null)
        {
            bulletCountText.text = bulletCount + "";
        }

    }

    /// <summary>
    /// Poses the arm, puts a bottle in the hand as a kinematic child so it follows the swing, winds
    /// the arm back over 0.6 s, then snaps it forward. At 0.6 s the bottle is released and
    /// launched.
    /// </summary>
    public void ThrowBottle()
    {
        transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -50f));
        foreArmTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -70f));
        var bottlePrefab = Resources.Load("prefab/bonus/bottle") as GameObject;
        var bottle = GameObject.Instantiate(bottlePrefab);

        bottle.transform.SetParent(handTransform);
        bottle.transform.localScale = Vector3.one * 50f;
        bottle.transform.localPosition = new Vector3(51.8f, 9.3f, 0f);
        bottle.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 100f));

        var rgd2d = bottle.GetComponent<Bottle>().rigidBody;
        rgd2d.isKinematic = true;

        var sequence = DOTween.Sequence();
        sequence.Append(transform.DOLocalRotate(new Vector3(0f, 0f, -280f), 0.6f, RotateMode.Fast))
            .Append(transform.DOLocalRotate(new Vector3(0f, 0f, -220f), 0.1f, RotateMode.Fast))
            .Append(transform.DOLocalRotate(new Vector3(0f, 0f, -50f), 0.1f, RotateMode.Fast))
            .InsertCallback(0.6f, () =>
             {
                 bottle.transform.SetParent(null);
                 rgd2d.isKinematic = false;
                 // This small force is applied first, but the velocity set below replaces the
                 // bottle's motion.
                 rgd2d.AddForceAtPosition(new Vector2(-10f, -10f), new Vector2(1f, 0f));

                 float distance = UnityEngine.Vector3.Distance(bottle.transform.position, DataCenter.Instance.playerController.headComponent.transform.position);
                 // Gravity's y is negative, so the product is positive. A launch of (-v, v) is 45
                 // degrees to the left with speed squared 2v², and its level-ground range is
                 // 2v²/g, which equals the distance to the player's head. For example, with a
                 // distance of 20 and g of 9.81, v is about 9.9 and the range is 20.
                 var velocity = Mathf.Sqrt(distance * Physics2D.gravity.y * (-0.5f));

                 rgd2d.velocity = new Vector2(-velocity, velocity);
             });

        // Throwing is re-enabled after throwInterval only while throws remain. At zero,
        // throwDisable stays set, so a count of 3 allows exactly 3 throws.
        throwCount--;
        if (throwCount > 0)
        {
            Invoke("SetThrowable", throwInterval);
        }
    }

    /// <summary>
    /// Same swing and 45-degree launch toward the player's head as the bottle, plus a sound at
    /// release.
    /// </summary>
    public void ThrowKnife()
    {
        transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -50f));
        foreArmTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -70f));
        var knifePrefab = Resources.Load("prefab/bonus/knife") as GameObject;
        var knife = GameObject.Instantiate(knifePrefab);

        knife.transform.SetParent(handTransform);
        knife.transform.localScale = Vector3.one * 50f;
        knife.transform.localPosition = new Vector3(51.8f, 9.3f, 0f);
        knife.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 100f));

        var rgd2d = knife.GetComponent<Knife>().rigidBody;
        rgd2d.isKinematic = true;

        var sequence = DOTween.Sequence();
        sequence.Append(transform.DOLocalRotate(new Vector3(0f, 0f, -280f), 0.6f, RotateMode.Fast))
            .Append(transform.DOLocalRotate(new Vector3(0f, 0f, -220f), 0.1f, RotateMode.Fast))
            .Append(transform.DOLocalRotate(new Vector3(0f, 0f, -50f), 0.1f, RotateMode.Fast))
            .InsertCallback(0.6f, () =>
            {
                knife.transform.SetParent(null);
                rgd2d.isKinematic = false;
                rgd2d.AddForceAtPosition(new Vector2(-10f, -10f), new Vector2(1f, 0f));

                float distance = UnityEngine.Vector3.Distance(knife.transform.position, DataCenter.Instance.playerController.headComponent.transform.position);
                var velocity = Mathf.Sqrt(distance * Physics2D.gravity.y * (-0.5f));

                rgd2d.velocity = new Vector2(-velocity, velocity);

                // Picks one of four consecutive wind tones starting at wind1 (index 0 to 3).
                var index = UnityEngine.Random.Range(0, 4);
                ToneType tone = (ToneType)(index + (int)ToneType.wind1);
                AudioManager.Instance.PlayTone(tone);
            });

        throwCount--;
        if (throwCount > 0)
        {
            Invoke("SetThrowable", throwInterval);
        }
    }

    /// <summary>
    /// Called only through Invoke by its string name, so renaming it breaks re-enabling throws.
    /// </summary>
    private void SetThrowable()
    {
        throwDisable = false;
    }
    /// <summary>
    /// Tosses an apple held at the hand's origin with a short swing. It is released at 0.07 s
    /// straight up for Apple's collision handling to deal with when it lands.
    /// </summary>
    public void ThrowApple()
    {
        transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -50f));
        foreArmTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -70f));
        var applePrefab = Resources.Load("prefab/bonus/apple") as GameObject;
        var appleObject = GameObject.Instantiate(applePrefab);

        appleObject.transform.SetParent(handTransform);
        appleObject.transform.localScale = Vector3.one * 100f;
        appleObject.transform.localPosition = Vector3.zero;

        var rgd2d = appleObject.GetComponent<Apple>().rigidBody;
        rgd2d.isKinematic = true;

        var sequence = DOTween.Sequence();
        sequence.Append(transform.DOLocalRotate(new Vector3(0f, 0f, -120f), 0.3f, RotateMode.Fast))
            .Append(transform.DOLocalRotate(new Vector3(0f, 0f, -50f), 0.3f, RotateMode.Fast))
            .InsertCallback(0.07f, () =>
            {
                appleObject.transform.SetParent(null);
                rgd2d.isKinematic = false;
                rgd2d.AddForceAtPosition(new Vector2(-10f, -10f), new Vector2(1f, 0f));

                // Integer Random.Range excludes the maximum, so the upward speed is 15 to 19.
                var velocity = UnityEngine.Random.Range(15,20);

                rgd2d.velocity = new Vector2(0, velocity);

            });

        // Uses the same throw-count rule as the bottle and knife.
        throwCount--;
        if (throwCount > 0)
        {
            Invoke("SetThrowable", throwInterval);
        }
    }
}
