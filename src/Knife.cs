/*
 * A thrown knife built on Bullet. When it hits a player body, it passes itself and its velocity to
 * that player's Hit. On the ground it switches to its landed sprite, stops moving and updates the
 * duel status. When a player bullet hits it, it breaks, awarding coins and XP.
 */
using UnityEngine;

public class Knife : Bullet
{
    public Sprite knife2;
    // Use this for initialization
    void Start()
    {

    }

    public override void Shooted()
    {
        // Counts the hit on DataCenter's player controller.
        DataCenter.Instance.playerController.BulletShootBottleCount++;
        DataCenter.Instance.playerController.AddCoinAndXp(Utility.KnifeShootAward, transform.position);
        BreakUp();
        int toneId = Random.Range(0, 3);
        // Picks one of three tones, knifehit1 to knifehit3. The upper bound of Random.Range for
        // ints is exclusive.
        ToneType toneType = (ToneType)(toneId + (int)ToneType.knifehit1);
        AudioManager.Instance.PlayTone(toneType);
    }

    public void BreakUp()
    {
        EffectManager.Instance.PlayEffect(EffectManager.EffectType.KnifeShoot, null, this.transform.position, Quaternion.identity);
        rigidBody.velocity = Vector2.zero;
        MainGameUIManager.Instance.UpdateDuelStatus();
    }

    void OnCollisionEnter2D(Collision2D collider)
    {
        int layer = collider.gameObject.layer;
        if(layer == Utility.PlayerBodyLayerId)
        {
            // The PlayerController sits on the root of the hit part's hierarchy; a part whose root
            // has none is ignored.
            PlayerController plController = collider.transform.root.GetComponent<PlayerController>();
            if(plController != null)
            {
                plController.Hit(collider.transform, this, rigidBody.velocity);
            }
        }else if(layer == Utility.GroundLayerId)
        {
            this.GetComponent<SpriteRenderer>().sprite = knife2;
            // Going kinematic stops physics from moving the landed knife, and its y position is
            // snapped to a fixed value.
            rigidBody.isKinematic = true;
            this.transform.localRotation = Quaternion.identity;
            this.transform.localPosition = new Vector3(transform.localPosition.x, -2.64f, 0f);
            MainGameUIManager.Instance.UpdateDuelStatus();
        }else if(layer == Utility.BulletPlayerId)
        {
            // The knife breaks, and the player bullet that hit it is destroyed.
            this.Shooted();
            Destroy(collider.gameObject);
        }
    }
}
