/*
 * Sets up one part of a jointed character body. AddPhysics registers the part in its
 * PlayerController slot chosen by bodyType and, when asked, gives it a Rigidbody2D, a mass and a
 * collider material. AddJoint then links the part to its child parts with hinge and fixed joints.
 * Joint anchors and angle limits depend on the controller's skeleton type and on whether it is a
 * Player or an Enemy. AddJoint reads each child's Rgdbody2D through the controller, so every part
 * must finish AddPhysics with physics before any part runs AddJoint. Subclasses override Shooted
 * and can call InitWoundList.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One instance sits on each body part's GameObject. Parts find each other only through the shared
/// PlayerController slots that AddPhysics fills.
/// </summary>
public class BodyComponent : MonoBehaviour {

	/// <summary>
	/// Decides which controller slot AddPhysics fills and which joints AddJoint builds, so it must
	/// be set before either call.
	/// </summary>
	public BodyType bodyType;//主体类型
	public BodyWeight bodyWeight;//主体重要性
	/// <summary>
	/// Null until AddPhysics runs with needPhysics true. Other parts read it through Rgdbody2D when
	/// they connect their joints to this part.
	/// </summary>
	protected Rigidbody2D rgdbody2D;
	protected SpriteRenderer spriteRenderer;
	private PolygonCollider2D bodyCollider2D;
	/// <summary>
	/// Set only by InitWoundList, to one of four DataCenter lists chosen by side and by whether
	/// this part is the head.
	/// </summary>
	protected List<Wound> woundList;
	/// <summary>
	/// Set by AddPhysics. AddJoint and InitWoundList dereference it, so both must run after
	/// AddPhysics.
	/// </summary>
	protected PlayerController playerController;

	//属性
	public Rigidbody2D Rgdbody2D{
		get{
			return rgdbody2D;
		}
	}
	public SpriteRenderer SpriteRenderer{
		get{
			return spriteRenderer;
		}
	}
	public PlayerController PlayerController{
		get{
			return playerController;
		}
	}

	//添加物理属性、控制生成给定类型的主体
	public void AddPhysics(PlayerController pc, bool needPhysics){
		// The controller is stored first because every case below writes this component into a
		// controller slot, even when needPhysics is false. A part built without physics is still
		// registered, but it keeps a null Rgdbody2D and gets no material.
		playerController = pc;

		// Stays null without physics. In that case bodyCollider is null too, so the material step
		// at the end is skipped.
		PhysicsMaterial2D bodyMaterial = null;

		PolygonCollider2D bodyCollider = null;
		if (needPhysics) {
			rgdbody2D = gameObject.AddComponent<Rigidbody2D> ();
			// Continuous detection stops small, light parts from passing through colliders between
			// physics steps.
			rgdbody2D.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
			// Each part gets its own material, so the friction and bounciness set in the switch
			// affect only this part's collider.
			bodyMaterial = new PhysicsMaterial2D();

			// The polygon collider must already be on the object. If it is missing, the material
			// is not applied, but the rest of the setup still runs.
			bodyCollider = gameObject.GetComponent<PolygonCollider2D> ();
		}
		spriteRenderer = GetComponent<SpriteRenderer> ();
		// Each case fills the matching controller slot and, with physics, sets the part's mass.
		// Arm, hand and gun parts are made kinematic, so forces and collisions do not move them.
		// Trunk, hip and leg parts get the shared body friction and bounce. For example, a hip
		// weighs 1.2, a trunk 0.7 and each thigh 0.3.
		switch (bodyType) {
			case BodyType.hat:
			playerController.hatComponent=this;
			if (needPhysics) {
				// Very light, with both linear and angular drag, so it loses speed quickly once
				// moving.
				rgdbody2D.mass = 0.01f;
				rgdbody2D.drag = 2;
				rgdbody2D.angularDrag = 1;
				bodyMaterial.friction = Utility.HatFriction;
			}
			break;
			case BodyType.head:
			playerController.headComponent=this;
			if (needPhysics) {
				rgdbody2D.mass = 0.2f;
				bodyMaterial.friction = Utility.HeadFriction;
			}
			break;
			case BodyType.trunk:
			playerController.bodyComponent=this;
			if (needPhysics) {
				rgdbody2D.mass = 0.7f;
				// Zero angular drag lets the trunk keep spinning freely on its hinges to the hip
				// and head.
				rgdbody2D.angularDrag = 0;
				bodyMaterial.friction = Utility.BodyFriction;
				bodyMaterial.bounciness = Utility.BodyBounce;
			}
			break;
			case BodyType.hip:
			playerController.hipComponent=this;
			if (needPhysics) {
				rgdbody2D.mass = 1.2f;
				bodyMaterial.friction = Utility.BodyFriction;
				bodyMaterial.bounciness = Utility.BodyBounce;
				// The hip is the only part moved to a dedicated layer, so layer-based collision
				// rules can treat it apart from the other parts.
				gameObject.layer = Utility.HipLayerId;
			}
			break;
			case BodyType.gun_wrapper:
			playerController.gunWrapperComponent=this;
			if (needPhysics) {
				// Zero mass here. The hip's fixed joint from AddJoint holds this part in place.
				rgdbody2D.mass = 0;
			}
			break;
			case BodyType.front_bigarm:
			playerController.frontBigarmComponent=this;
			if (needPhysics) {
				rgdbody2D.mass = 0.2f;
				// Kinematic arm parts ignore gravity and forces, so only transform or joint
				// changes made elsewhere move them.
				rgdbody2D.isKinematic = true;
			}
			break;
			case BodyType.back_bigarm:
			playerController.backBigarmComponent=this;
			if (needPhysics) {
				rgdbody2D.mass = 0.2f;
				rgdbody2D.isKinematic = true;
			}
			break;
			case BodyType.front_forearm:
			playerController.frontForearmComponent=this;
			if (needPhysics) {
				rgdbody2D.mass = 0.1f;
				rgdbody2D.isKinematic = true;
			}
			break;
			case BodyType.back_forearm:
			playerController.backForearmComponent=this;
			if (needPhysics) {
				rgdbody2D.mass = 0.1f;
				rgdbody2D.isKinematic = true;
			}
			break;
			case BodyType.front_hand:
			playerController.frontHandComponent=this;
			if (needPhysics) {
				rgdbody2D.mass = 0.05f;
				rgdbody2D.isKinematic = true;
			}
			break;
			case BodyType.back_hand:
			playerController.backHandComponent=this;
			if (needPhysics) {
				rgdbody2D.mass = 0.05f;
				rgdbody2D.isKinematic = true;
			}
			break;
			case BodyType.front_gun:
			playerController.frontGunComponent=this;
			if (needPhysics) {
				rgdbody2D.mass = 0.15f;
				// The guns also get drag, but it does not act while they remain kinematic.
				rgdbody2D.drag = 1;
				rgdbody2D.angularDrag = 0.3f;
				rgdbody2D.isKinematic = true;
			}
			break;
			case BodyType.back_gun:
			playerController.backGunComponent=this;
			if (needPhysics) {
				rgdbody2D.mass = 0.15f;
				rgdbody2D.drag = 1;
				rgdbody2D.angularDrag = 0.3f;
				rgdbody2D.isKinematic = true;
			}
			break;
			case BodyType.front_thigh:
			playerController.frontThighComponent=this;
			if (needPhysics) {
				rgdbody2D.mass = 0.3f;
				bodyMaterial.friction = Utility.BodyFriction;
				bodyMaterial.bounciness = Utility.BodyBounce;
			}
			break;
			case BodyType.back_thigh:
			playerController.backThighComponent=this;
			if (needPhysics) {
				rgdbody2D.mass = 0.3f;
				bodyMaterial.friction = Utility.BodyFriction;
				bodyMaterial.bounciness = Utility.BodyBounce;
			}
			break;
			case BodyType.front_shank:
			playerController.frontShankComponent=this;
			if (needPhysics) {
				rgdbody2D.mass = 0.1f;
				bodyMaterial.friction = Utility.BodyFriction;
				bodyMaterial.bounciness = Utility.BodyBounce;
			}
			break;
			case BodyType.back_shank:
			playerController.backShankComponent=this;
			if (needPhysics) {
				rgdbody2D.mass = 0.1f;
				bodyMaterial.friction = Utility.BodyFriction;
				bodyMaterial.bounciness = Utility.BodyBounce;
			}
			break;
			case BodyType.front_shose:
			playerController.frontShoseComponent=this;
			if (needPhysics) {
				rgdbody2D.mass = 0.05f;
				// Shoes use their own friction value instead of the shared body friction, and they
				// get no bounciness.
				bodyMaterial.friction = Utility.ShoseFriction;
			}
			break;
			case BodyType.back_shose:
			playerController.backShoseComponent=this;
			if (needPhysics) {
				rgdbody2D.mass = 0.05f;
				bodyMaterial.friction = Utility.ShoseFriction;
			}
			break;
			// An unlisted type is not registered. With physics on, it still keeps a Rigidbody2D
			// with default settings.
			default:
			break;
		}

		// The material is attached as the collider's shared material. That is the only way it
		// takes effect, since it is never stored anywhere else.
		if (bodyCollider != null) {
			bodyCollider.sharedMaterial = bodyMaterial;
		}
	}

	//添加连接
	public void AddJoint(){
		// Each parent part adds the joints to its children and hands most of them to the
		// controller or to an arm controller. Every child slot read here must be non-null and
		// already hold a Rigidbody2D from AddPhysics.
		switch (bodyType) {
			case BodyType.hip:
			// The hip is the root of the joint tree. It hinges the trunk and both thighs, and it
			// fixes the gun wrapper, so those four parts hang from it.
			HingeJoint2D bodyJoint = gameObject.AddComponent<HingeJoint2D>();
			HingeJoint2D frontThighJoint = gameObject.AddComponent<HingeJoint2D>();
			HingeJoint2D backThighJoint = gameObject.AddComponent<HingeJoint2D>();
			FixedJoint2D gunWrapperJoint = gameObject.AddComponent<FixedJoint2D>();

			bodyJoint.connectedBody = playerController.bodyComponent.Rgdbody2D;
			JointAngleLimits2D bodyJointLimit = new JointAngleLimits2D();
			bodyJoint.useLimits = true;
			// The anchor is in the hip's local space. A skeleton type other than Woman or Man
			// leaves the default anchor at the hip's origin.
			switch (playerController.SkType) {
				case SkeletonType.Woman:
				bodyJoint.anchor = new Vector2 (0, 0.11f);
				break;
				case SkeletonType.Man:
				bodyJoint.anchor = new Vector2 (0, 0.31f);
				break;
			}
			// Both sides allow the trunk 30 degrees either way. A playerType that is neither Enemy
			// nor Player leaves min and max at 0, holding the trunk at one angle.
			if (playerController.playerType == PlayerType.Enemy) {
				bodyJointLimit.min = -30;
				bodyJointLimit.max = 30;
			} else if (playerController.playerType == PlayerType.Player) {
				bodyJointLimit.min = -30;
				bodyJointLimit.max = 30;
			}
			bodyJoint.limits = bodyJointLimit;

			frontThighJoint.connectedBody = playerController.frontThighComponent.Rgdbody2D;
			frontThighJoint.useLimits = true;
			JointAngleLimits2D frontThighLimit = new JointAngleLimits2D ();
			switch (playerController.SkType) {
				case SkeletonType.Woman:
				if (playerController.playerType == PlayerType.Enemy) {
					frontThighJoint.anchor = new Vector2 (0,-0.09f);
				} else if (playerController.playerType == PlayerType.Player) {
					frontThighJoint.anchor = new Vector2 (0,-0.09f);
				}
				break;
				// For the Man skeleton, the Enemy anchor is the Player anchor mirrored in x, here
				// -0.02 against 0.02. The Woman skeleton uses the same point for both.
				case SkeletonType.Man:
				if (playerController.playerType == PlayerType.Enemy) {
					frontThighJoint.anchor = new Vector2 (-0.02f, -0.02f);
				} else if (playerController.playerType == PlayerType.Player) {
					frontThighJoint.anchor = new Vector2 (0.02f, -0.02f);
				}
				break;
			}
			// The range is mirrored between sides. Enemy allows -75 to 90 and Player -90 to 75, so
			// the wider 90-degree swing points the opposite way for each.
			if (playerController.playerType == PlayerType.Enemy) {
				frontThighLimit.min = -75;
				frontThighLimit.max = 90;
			} else if (playerController.playerType == PlayerType.Player) {
				frontThighLimit.min = -90;
				frontThighLimit.max = 75;
			}
			frontThighJoint.limits = frontThighLimit;

			backThighJoint.connectedBody = playerController.backThighComponent.Rgdbody2D;
			backThighJoint.useLimits = true;
			JointAngleLimits2D backThighLimit = new JointAngleLimits2D ();
			switch (playerController.SkType) {
				case SkeletonType.Woman:
				if (playerController.playerType == PlayerType.Enemy) {
					backThighJoint.anchor = new Vector2 (0,-0.09f);
				} else if (playerController.playerType == PlayerType.Player) {
					backThighJoint.anchor = new Vector2 (0,-0.09f);
				}
				break;
				case SkeletonType.Man:
				if (playerController.playerType == PlayerType.Enemy) {
					backThighJoint.anchor = new Vector2 (-0.02f, -0.02f);
				} else if (playerController.playerType == PlayerType.Player) {
					backThighJoint.anchor = new Vector2 (0.02f, -0.02f);
				}
				break;
			}
			// The back thigh swings further than the front one: Enemy allows -115 to 50 and Player
			// the negated -50 to 115.
			if (playerController.playerType == PlayerType.Enemy) {
				backThighLimit.min = -115;
				backThighLimit.max = 50;
			} else if (playerController.playerType == PlayerType.Player) {
				backThighLimit.min = -50;
				backThighLimit.max = 115;
			}
			backThighJoint.limits = backThighLimit;

			// The fixed joint keeps the gun wrapper at its current pose relative to the hip. This
			// joint is not stored on the controller.
			gunWrapperJoint.connectedBody = playerController.gunWrapperComponent.Rgdbody2D;

			// Only these three hinges are stored on the controller.
			playerController.bodyJoint = bodyJoint;
			playerController.frontThighJoint = frontThighJoint;
			playerController.backThighJoint = backThighJoint;
			break;

			case BodyType.trunk:
			// The trunk is the parent of the head and both upper arms. Only the head hinge has
			// limits, 40 degrees either way.
			HingeJoint2D headJoint = gameObject.AddComponent<HingeJoint2D>();
			HingeJoint2D frontBigarmJoint = gameObject.AddComponent<HingeJoint2D>();
			HingeJoint2D backBigarmJoint = gameObject.AddComponent<HingeJoint2D>();

			headJoint.connectedBody = playerController.headComponent.Rgdbody2D;
			headJoint.useLimits = true;
			JointAngleLimits2D headJointLimit = new JointAngleLimits2D();
			switch (playerController.SkType) {
				case SkeletonType.Woman:
				headJoint.anchor = new Vector2 (0, 0.88f);
				break;
				case SkeletonType.Man:
				headJoint.anchor = new Vector2 (0, 0.75f);
				break;
			}
			headJointLimit.min = -40;
			headJointLimit.max = 40;
			headJoint.limits = headJointLimit;

			frontBigarmJoint.connectedBody = playerController.frontBigarmComponent.Rgdbody2D;
			// The shoulder anchor's x is mirrored by side: for example, Enemy Woman uses 0.17 and
			// Player Woman uses -0.17.
			switch (playerController.SkType) {
				case SkeletonType.Woman:
				if (playerController.playerType == PlayerType.Enemy) {
					frontBigarmJoint.anchor = new Vector2 (0.17f, 0.47f);
				} else if (playerController.playerType == PlayerType.Player) {
					frontBigarmJoint.anchor = new Vector2 (-0.17f, 0.47f);
				}
				break;
				case SkeletonType.Man:
				if (playerController.playerType == PlayerType.Enemy) {
					frontBigarmJoint.anchor = new Vector2 (0.23f, 0.32f);
				} else if (playerController.playerType == PlayerType.Player) {
					frontBigarmJoint.anchor = new Vector2 (-0.23f, 0.32f);
				}
				break;
			}
			// Shoulder joints start disabled and without limits, and autoConfigureConnectedAnchor
			// is off. They have no effect until the front arm controller they are handed to is
			// used to enable them.
			frontBigarmJoint.useLimits = false;
			frontBigarmJoint.enabled = false;
			frontBigarmJoint.autoConfigureConnectedAnchor = false;
			playerController.frontArmController.bigArmJoint=frontBigarmJoint;

			// The back shoulder uses the same anchors as the front shoulder, so both arms attach
			// at one point on the trunk.
			backBigarmJoint.connectedBody = playerController.backBigarmComponent.Rgdbody2D;
			switch (playerController.SkType) {
				case SkeletonType.Woman:
				if (playerController.playerType == PlayerType.Enemy) {
					backBigarmJoint.anchor = new Vector2 (0.17f, 0.47f);
				} else if (playerController.playerType == PlayerType.Player) {
					backBigarmJoint.anchor = new Vector2 (-0.17f, 0.47f);
				}
				break;
				case SkeletonType.Man:
				if (playerController.playerType == PlayerType.Enemy) {
					backBigarmJoint.anchor = new Vector2 (0.23f, 0.32f);
				} else if (playerController.playerType == PlayerType.Player) {
					backBigarmJoint.anchor = new Vector2 (-0.23f, 0.32f);
				}
				break;
			}
			backBigarmJoint.useLimits = false;
			backBigarmJoint.enabled = false;
			backBigarmJoint.autoConfigureConnectedAnchor = false;
			playerController.backArmController.bigArmJoint=backBigarmJoint;

			playerController.headJoint = headJoint;
			break;

			case BodyType.front_thigh:
			HingeJoint2D frontShankJoint = gameObject.AddComponent<HingeJoint2D>();

			frontShankJoint.connectedBody = playerController.frontShankComponent.Rgdbody2D;
			frontShankJoint.useLimits = true;
			JointAngleLimits2D frontShankLimit = new JointAngleLimits2D ();
			switch (playerController.SkType) {
				case SkeletonType.Woman:
				frontShankJoint.anchor = new Vector2 (0,-0.5f);
				break;
				case SkeletonType.Man:
				if (playerController.playerType == PlayerType.Enemy) {
					frontShankJoint.anchor = new Vector2 (-0.03f,-0.49f);
				} else if (playerController.playerType == PlayerType.Player) {
					frontShankJoint.anchor = new Vector2 (0.03f,-0.49f);
				}
				break;
			}
			// Enemy gets min 130 and max -10, and Player gets 10 and -130, the negated pair. Other
			// player types leave both limits at 0.
			if (playerController.playerType == PlayerType.Enemy) {
				frontShankLimit.min = 130;
				frontShankLimit.max = -10;
			} else if (playerController.playerType == PlayerType.Player) {
				frontShankLimit.min = 10;
				frontShankLimit.max = -130;
			}
			frontShankJoint.limits = frontShankLimit;

			playerController.frontShankJoint=frontShankJoint;
			break;

			// The ankle uses the same anchor for both skeletons and limits the shoe to 30 degrees
			// either way. This joint is not stored on the controller.
			case BodyType.front_shank:
			HingeJoint2D frontShoseJoint = gameObject.AddComponent<HingeJoint2D>();
			frontShoseJoint.connectedBody = playerController.frontShoseComponent.Rgdbody2D;
			switch (playerController.SkType) {
				case SkeletonType.Woman:
				frontShoseJoint.anchor = new Vector2 (0,-0.64f);
				break;
				case SkeletonType.Man:
				frontShoseJoint.anchor = new Vector2 (0,-0.64f);
				break;
			}
			frontShoseJoint.useLimits = true;
			JointAngleLimits2D frontShoseLimit = new JointAngleLimits2D ();
			frontShoseLimit.min = -30;
			frontShoseLimit.max = 30;
			frontShoseJoint.limits = frontShoseLimit;

			break;

			case BodyType.back_thigh:
			HingeJoint2D backShankJoint = gameObject.AddComponent<HingeJoint2D>();

			backShankJoint.connectedBody = playerController.backShankComponent.Rgdbody2D;
			backShankJoint.useLimits = true;
			JointAngleLimits2D backShankLimit = new JointAngleLimits2D ();
			switch (playerController.SkType) {
				case SkeletonType.Woman:
				backShankJoint.anchor = new Vector2 (0,-0.5f);
				break;
				case SkeletonType.Man:
				if (playerController.playerType == PlayerType.Enemy) {
					backShankJoint.anchor = new Vector2 (-0.03f,-0.49f);
				} else if (playerController.playerType == PlayerType.Player) {
					backShankJoint.anchor = new Vector2 (0.03f,-0.49f);
				}
				break;
			}
			// The back knee uses the same limits as the front knee: 130 and -10 for Enemy, 10 and
			// -130 for Player.
			if (playerController.playerType == PlayerType.Enemy) {
				backShankLimit.min = 130;
				backShankLimit.max = -10;
			} else if (playerController.playerType == PlayerType.Player) {
				backShankLimit.min = 10;
				backShankLimit.max = -130;
			}
			backShankJoint.limits = backShankLimit;

			playerController.backShankJoint=backShankJoint;
			break;

			case BodyType.back_shank:
			HingeJoint2D backShoseJoint = gameObject.AddComponent<HingeJoint2D>();
			backShoseJoint.connectedBody = playerController.backShoseComponent.Rgdbody2D;
			switch (playerController.SkType) {
				case SkeletonType.Woman:
				backShoseJoint.anchor = new Vector2 (0,-0.64f);
				break;
				case SkeletonType.Man:
				backShoseJoint.anchor = new Vector2 (0,-0.64f);
				break;
			}
			backShoseJoint.useLimits = true;
			JointAngleLimits2D backShoseLimit = new JointAngleLimits2D ();
			backShoseLimit.min = -30;
			backShoseLimit.max = 30;
			backShoseJoint.limits = backShoseLimit;

			break;

			case BodyType.front_bigarm:
			// The elbow hinge belongs to the front upper arm. Its range is mirrored: Enemy allows
			// -40 to 90 and Player -90 to 40.
			HingeJoint2D frontForearmJoint = gameObject.AddComponent<HingeJoint2D>();

			frontForearmJoint.connectedBody = playerController.frontForearmComponent.Rgdbody2D;
			frontForearmJoint.useLimits = true;
			JointAngleLimits2D frontForearmLimit = new JointAngleLimits2D ();
			switch (playerController.SkType) {
				case SkeletonType.Woman:
				frontForearmJoint.anchor = new Vector2 (0,-0.35f);
				break;
				case SkeletonType.Man:
				if (playerController.playerType == PlayerType.Enemy) {
					frontForearmJoint.anchor = new Vector2 (-0.03f,-0.32f);
				} else if (playerController.playerType == PlayerType.Player) {
					frontForearmJoint.anchor = new Vector2 (0.03f,-0.32f);
				}
				break;
			}
			if (playerController.playerType == PlayerType.Enemy) {
				frontForearmLimit.min = -40;
				frontForearmLimit.max = 90;
			} else if (playerController.playerType == PlayerType.Player) {
				frontForearmLimit.min = -90;
				frontForearmLimit.max = 40;
			}
			frontForearmJoint.limits = frontForearmLimit;
			// Like the shoulder, the elbow starts disabled with a fixed connected anchor and is
			// handed to the front arm controller.
			frontForearmJoint.enabled = false;
			frontForearmJoint.autoConfigureConnectedAnchor = false;
			playerController.frontArmController.foreArmJoint=frontForearmJoint;

			break;

			case BodyType.front_forearm:
			// A fixed joint welds the hand to the forearm at a side-mirrored anchor. It starts
			// disabled and belongs to the arm controller.
			FixedJoint2D frontHandJoint = gameObject.AddComponent<FixedJoint2D>();

			frontHandJoint.connectedBody = playerController.frontHandComponent.Rgdbody2D;
			switch (playerController.SkType) {
				case SkeletonType.Woman:
				if (playerController.playerType == PlayerType.Enemy) {
					frontHandJoint.anchor = new Vector2 (0.03f,-0.27f);
				} else if (playerController.playerType == PlayerType.Player) {
					frontHandJoint.anchor = new Vector2 (-0.03f,-0.27f);
				}
				break;
				case SkeletonType.Man:
				if (playerController.playerType == PlayerType.Enemy) {
					frontHandJoint.anchor = new Vector2 (-0.033f,-0.39f);
				} else if (playerController.playerType == PlayerType.Player) {
					frontHandJoint.anchor = new Vector2 (0.033f,-0.39f);
				}
				break;
			}
			frontHandJoint.enabled = false;
			frontHandJoint.autoConfigureConnectedAnchor = false;
			playerController.frontArmController.handJoint=frontHandJoint;

			break;

			case BodyType.back_bigarm:
			// The back elbow repeats the front elbow's anchors, limits and disabled state, and is
			// given to the back arm controller.
			HingeJoint2D backForearmJoint = gameObject.AddComponent<HingeJoint2D>();

			backForearmJoint.connectedBody = playerController.backForearmComponent.Rgdbody2D;
			backForearmJoint.useLimits = true;
			JointAngleLimits2D backForearmLimit = new JointAngleLimits2D ();
			switch (playerController.SkType) {
				case SkeletonType.Woman:
				backForearmJoint.anchor = new Vector2 (0,-0.35f);
				break;
				case SkeletonType.Man:
				if (playerController.playerType == PlayerType.Enemy) {
					backForearmJoint.anchor = new Vector2 (-0.03f,-0.32f);
				} else if (playerController.playerType == PlayerType.Player) {
					backForearmJoint.anchor = new Vector2 (0.03f,-0.32f);
				}
				break;
			}
			if (playerController.playerType == PlayerType.Enemy) {
				backForearmLimit.min = -40;
				backForearmLimit.max = 90;
			} else if (playerController.playerType == PlayerType.Player) {
				backForearmLimit.min = -90;
				backForearmLimit.max = 40;
			}
			backForearmJoint.limits = backForearmLimit;
			backForearmJoint.enabled = false;
			backForearmJoint.autoConfigureConnectedAnchor = false;
			playerController.backArmController.foreArmJoint=backForearmJoint;

			break;

			case BodyType.back_forearm:
			// The back wrist repeats the front wrist's anchors and is given to the back arm
			// controller.
			FixedJoint2D backHandJoint = gameObject.AddComponent<FixedJoint2D>();

			backHandJoint.connectedBody = playerController.backHandComponent.Rgdbody2D;
			switch (playerController.SkType) {
				case SkeletonType.Woman:
				if (playerController.playerType == PlayerType.Enemy) {
					backHandJoint.anchor = new Vector2 (0.03f,-0.27f);
				} else if (playerController.playerType == PlayerType.Player) {
					backHandJoint.anchor = new Vector2 (-0.03f,-0.27f);
				}
				break;
				case SkeletonType.Man:
				if (playerController.playerType == PlayerType.Enemy) {
					backHandJoint.anchor = new Vector2 (-0.033f,-0.39f);
				} else if (playerController.playerType == PlayerType.Player) {
					backHandJoint.anchor = new Vector2 (0.033f,-0.39f);
				}
				break;
			}
			backHandJoint.enabled = false;
			backHandJoint.autoConfigureConnectedAnchor = false;
			playerController.backArmController.handJoint=backHandJoint;

			break;

			case BodyType.front_hand:
			// A gun joint is added only when the controller already holds a front gun, so a hand
			// without a gun gets no joint and the arm controller's gunJoint is left untouched.
			if (playerController.frontGunComponent != null) {
				FixedJoint2D frontGunJoint = gameObject.AddComponent<FixedJoint2D>();
				frontGunJoint.connectedBody = playerController.frontGunComponent.Rgdbody2D;
				frontGunJoint.enabled = false;
				frontGunJoint.autoConfigureConnectedAnchor = false;

				playerController.frontArmController.gunJoint=frontGunJoint;
			}

			break;

			case BodyType.back_hand:
			// Same rule for the back hand: the joint exists only if a back gun was registered
			// during AddPhysics.
			if (playerController.backGunComponent != null) {
				FixedJoint2D backGunJoint = gameObject.AddComponent<FixedJoint2D>();
				backGunJoint.connectedBody = playerController.backGunComponent.Rgdbody2D;
				backGunJoint.enabled = false;

				backGunJoint.autoConfigureConnectedAnchor = false;

				playerController.backArmController.gunJoint=backGunJoint;
			}
			break;

			default:
			break;
		}
	}

	//body被击中
	public virtual void Shooted(Transform bulletTransform){}

	#region privateMethod

	//初始化WoundList
	protected void InitWoundList(){
		// Any playerType other than Enemy uses the player lists. For example, an Enemy head gets
		// enemyHeadWoundList, and an Enemy hip gets enemyWoundList.
		if (playerController.playerType == PlayerType.Enemy) {
			if (bodyType == BodyType.head) {
				woundList = DataCenter.Instance.enemyHeadWoundList;
			}
			else {
				woundList = DataCenter.Instance.enemyWoundList;
			}
		} else {
			if (bodyType == BodyType.head) {
				woundList = DataCenter.Instance.playerHeadWoundList;
			}
			else {
				woundList = DataCenter.Instance.playerWoundList;
			}
		}
	}
	#endregion
}
