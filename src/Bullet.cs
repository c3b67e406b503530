/*
 * Launches a bullet at velocityBase scaled by the factor passed to Init. It also spawns a shell,
 * schedules a fly-by sound and removes itself after set times. Touching ground plays a ricochet
 * and destroys the bullet after a short random delay. Hitting a body passes the velocity to the
 * target's controller, and hitting a bullet destroys this one. Init must run before Start.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

	public WeapenType weapenType;
	public Rigidbody2D rigidBody;
	[HideInInspector]
	public Vector3 velocityBase;
	private int speedFractor;

	private Vector3 bulletVelocity;

	public void Init(int speed){
		speedFractor = speed;
	}

	void OnDestroy(){
		if (MainGameUIManager.Instance != null) {
			MainGameUIManager.Instance.UpdateDuelStatus ();
		}
	}

	// Use this for initialization
	void Start () {
		// Without Init, speedFractor is 0 and the bullet does not move. For example, velocityBase
		// (1,0,0) with speed 20 gives (20,0,0).
		bulletVelocity = velocityBase * speedFractor;
		rigidBody.velocity = bulletVelocity;
		Invoke ("BulletFlyAway", Utility.BulletWhizTime);
		Invoke ("Remove", Utility.BulletRemoveTime);
		GenerateBulletShell ();
	}

	//子弹和别的碰撞物交互
	void OnTriggerEnter2D(Collider2D collider){
        int layer = collider.gameObject.layer;
		if (layer == Utility.GroundLayerId) {
			Invoke ("BulletHitGround", Random.Range (0f, 0.05f));
			int randIndex = Random.Range (0, 3);
			switch (randIndex) {
			case 0:
				AudioManager.Instance.PlayTone (ToneType.ricochet1);
				break;
			case 1:
				AudioManager.Instance.PlayTone (ToneType.ricochet2);
				break;
			case 2:
				AudioManager.Instance.PlayTone (ToneType.ricochet3);
				break;
			}
		}
	}

	//子弹和身体碰撞
	void OnCollisionEnter2D(Collision2D collider){
		int layer = collider.gameObject.layer;
        if (layer == Utility.PlayerBodyLayerId || layer == Utility.EnemyBodyLayerId)
        {
            PlayerController targetPlayerController = collider.transform.root.GetComponent<PlayerController>();
            if (targetPlayerController != null)
            {
                targetPlayerController.Hit(collider.transform, this, bulletVelocity);
            }
            // Only hits on enemy bodies raise the player's hit counter.
            if (layer == Utility.EnemyBodyLayerId)
                DataCenter.Instance.playerController.BulletHitedCount++;
        }
        else if (layer == Utility.BulletPlayerId || layer == Utility.BulletEnemyId)
        {
            Destroy(gameObject);
        }
	}

	//子弹击中地面表现
	void BulletHitGround(){
		EffectManager.Instance.PlayEffect (EffectManager.EffectType.Bullet_SoftGround, null, 
			transform.position, Quaternion.Euler(new Vector3(-90f,0f,0f)));
		Destroy (transform.gameObject);
	}

	//子弹消失
	public virtual void Remove(){
		Destroy(gameObject);
	}

	//配合击中声音的实现
	public Vector3 GetBulletHitPosition(){
		// Looks ahead by a tenth of velocityBase, so (10,0,0) gives a point 1 unit ahead.
		return transform.position+velocityBase*0.1f;
	}

	//生成弹壳
	void GenerateBulletShell(){
		BulletShell bulletShell = Instantiate (DataCenter.Instance.bulletShellPrefab);
		bulletShell.transform.localPosition =transform.localPosition- velocityBase;
		bulletShell.transform.localScale = Vector3.one;
		bulletShell.GetComponent<Rigidbody2D> ().AddForceAtPosition (-velocityBase * Random.Range (0.5f, 2f), new Vector2 (0, 0));
	}

	//子弹飞离音效
	void BulletFlyAway(){
		int randTone=Random.Range(0,10);
		AudioManager.Instance.PlayTone ((ToneType)((int)ToneType.bullet_away1+randTone));
	}

	//被打中处理
	public virtual void Shooted(){

	}
}
