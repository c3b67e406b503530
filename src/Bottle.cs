/*
 * A bottle that breaks on its first collision. If it hits a player body, it reports the hit to
 * that player. If it hits a player bullet, it counts the shot and awards coins and XP. In every
 * case it then breaks up with an effect, a status update and a sound.
 */
using UnityEngine;

public class Bottle : Bullet {

	// Use this for initialization
	void Start () {
	}

	public override void Shooted(){
		DataCenter.Instance.playerController.BulletShootBottleCount++;
		if (MainGameUIManager.Instance.LevelType == LevelType.ShootTheBottleOnTree) {
			MainGameUIManager.Instance.bottleOnTreeCount--;
		}
		DataCenter.Instance.playerController.AddCoinAndXp (Utility.BottleShootAward, transform.position);
	}

	public void BreakUp(){
		Destroy (gameObject);
		EffectManager.Instance.PlayEffect(EffectManager.EffectType.BottleBroken,null , transform.position, Quaternion.identity);
		MainGameUIManager.Instance.UpdateDuelStatus ();
		// The integer Random.Range excludes 4, so one of four consecutive tones starting at
		// bottle_broken1 plays.
		int randTone=Random.Range(0,4);
		ToneType toneType=(ToneType)((int)ToneType.bottle_broken1+randTone);
		AudioManager.Instance.PlayTone (toneType);
	}

	void OnCollisionEnter2D(Collision2D collider){
		int layer = collider.gameObject.layer;
		if (layer == Utility.PlayerBodyLayerId) {
            PlayerController targetPlayerController=collider.transform.root.GetComponent<PlayerController>();
			if (targetPlayerController != null) {
                targetPlayerController.Hit (collider.transform, this, rigidBody.velocity);
			}
		}
		else if (layer == Utility.BulletPlayerId) {
			Shooted ();
			Destroy (collider.gameObject);
		}
		BreakUp ();	
	}
}
