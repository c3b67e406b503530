/*
 * Breaks the apple on any 2D collision. Touching a player body tells that player's controller it
 * was hit, and touching a player bullet counts a shot and removes that bullet. In every case the
 * apple is destroyed, with a broken-apple effect, a duel-status refresh and a splat sound.
 */
using UnityEngine;
using DG.Tweening;

public class Apple : Bullet
{
    // Use this for initialization
    void Start()
    {

    }

    public override void Shooted()
    {
        // The coin/XP award and the hit counter apply only in the apple-shooting level, but the
        // appleShooted flag is set in every level type.
        if(MainGameUIManager.Instance.LevelType == LevelType.ShootTheApple)
        {
            DataCenter.Instance.playerController.BulletShootBottleCount++;
            DataCenter.Instance.playerController.AddCoinAndXp(Utility.AppleShootAward, transform.position);
        }
        MainGameUIManager.Instance.appleShooted = true;
    }

    public void BreakUp()
    {
        // Unity defers Destroy to the end of the frame, so transform.position is still valid for
        // the effect placed below.
        Destroy(gameObject);

        EffectManager.Instance.PlayEffect(EffectManager.EffectType.AppleBroken,null,transform.position,Quaternion.identity);
        MainGameUIManager.Instance.UpdateDuelStatus();
        AudioManager.Instance.PlayTone(ToneType.bloodsplat3);
    }

    void OnCollisionEnter2D(Collision2D collider)
    {
        var layerId = collider.gameObject.layer;
        if (layerId == Utility.PlayerBodyLayerId)
        {
            PlayerController controller = collider.transform.root.GetComponent<PlayerController>();
            if (controller != null)
            {
                controller.Hit(collider.transform,this, rigidBody.velocity);
            }
        }
        else if(layerId == Utility.BulletPlayerId)
        {
            Shooted();
            Destroy(collider.gameObject);
        }
        // Reached after either branch and also for any other layer, so any collision ends the
        // apple.
        BreakUp();
    }
}
