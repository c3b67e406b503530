/*
 * Drives a bird target: Fly starts it flapping after a random delay, a player bullet kills it once
 * and updates counts and rewards, and ground hits play landing tones.
 */
using UnityEngine;

public class Bird : MonoBehaviour {
	
	public Rigidbody2D rgd2d;
	bool isDead;
	
	public void Fly()
	{
		// One random delay of 0 to 0.5 s starts the animator, physics and first flap together; the
		// flap then repeats every 0.5 s.
		float delay = Random.Range( 0.0f, 0.5f );
		Invoke( "AnimatorEnable", delay );
		InvokeRepeating("BirdFly", delay, 0.5f );
	}

	void AnimatorEnable()
	{
		GetComponent<Animator>().enabled = true;
		rgd2d.isKinematic = false;		
	}

	void BirdFly()
	{
		rgd2d.AddForce(new Vector2(-0.6f, 7.04f), ForceMode2D.Impulse );
		// Integer Random.Range excludes the upper bound, so fly is 0 to 3.
		int fly = Random.Range(0, 4);
		// Picks one of four consecutive flap tones starting at birdflap1.
		ToneType birdFlap = (ToneType)(fly + (int)ToneType.birdflap1);
		AudioManager.Instance.PlayTone(birdFlap);
		AudioManager.Instance.PlayTone(ToneType.birdsing);
	}
	
	void OnCollisionEnter2D( Collision2D collider )
	{
        int layer = collider.gameObject.layer;
        if (layer == Utility.BulletPlayerId)
        {
            // isDead lets a bird be killed only once, while each bullet hitting it is still
            // destroyed.
            if (!isDead)
            {
                Shoot();
            }
            Destroy(collider.gameObject);
        }
        else if (layer == Utility.GroundLayerId)
        {
            int hitDown = Random.Range(0, 2);
            // Picks one of two consecutive landing tones starting at birdfall1.
            ToneType birdHitDown = (ToneType)(hitDown + (int)ToneType.birdfall1);
            AudioManager.Instance.PlayTone(birdHitDown);
        }
	}
	
	void Shoot()
	{
		DataCenter.Instance.playerController.BulletShootBottleCount++;
		MainGameUIManager.Instance.birdCount--;
		
		GetComponent<Animator>().Play("bird_died");
		rgd2d.freezeRotation = false;
		// Stopping the repeat ends the upward impulses after death.
		CancelInvoke("BirdFly");
		isDead = true;
		DataCenter.Instance.playerController.AddCoinAndXp(Utility.BirdShootAward, transform.position);
		MainGameUIManager.Instance.UpdateDuelStatus();
	}
}
