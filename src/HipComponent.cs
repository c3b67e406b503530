/*
 * Handles hip contact for the ragdoll. While the player is alive, every new collision plays a fall
 * sound and calls SetActive on the back arm. Ground contact freezes the hip after a short delay
 * and narrows the body and head joint limits toward the side the body leans to. DeFreenzeHip
 * removes the freeze and restores wide limits.
 */
using UnityEngine;

public class HipComponent : BodyComponent
{
    void OnCollisionEnter2D(Collision2D collider)
    {
        if (playerController.IsDead)
        {
            return;
        }
        AudioManager.Instance.PlayTone(ToneType.bodyfall);
        if (collider.transform.gameObject.layer == LayerMask.NameToLayer("ground"))
        {
            // Invoke finds FreezeHip by its name string, so renaming the method silently stops the
            // freeze.
            Invoke("FreezeHip", 0.2f);
        }
        playerController.backArmController.SetActive();
    }

    void FreezeHip()
    {
        
        float rotationZ = this.playerController.bodyComponent.transform.rotation.eulerAngles.z;
        rgdbody2D.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
        // eulerAngles.z lies in [0, 360), so a lean of -10 degrees reads as 350 and takes this
        // branch.
        if (rotationZ > 180f)
        {
            JointAngleLimits2D limit;
            limit = new JointAngleLimits2D();
            limit.max = 40f;
            limit.min = 30f;
            playerController.bodyJoint.limits = limit;
            // JointAngleLimits2D is a struct copied on assignment, so changing limit after setting
            // bodyJoint leaves the body joint's limits as they were.
            limit.max = 30f;
            limit.min = 25f;
            playerController.headJoint.limits = limit;
        }
        else
        {
            JointAngleLimits2D limit;
            limit = new JointAngleLimits2D();
            limit.max = -30f;
            limit.min = -40f;
            playerController.bodyJoint.limits = limit;
            limit.max = -25f;
            limit.min = -30f;
            playerController.headJoint.limits = limit;
        }
    }

    public void DeFreenzeHip()
    {
        JointAngleLimits2D limit;
        limit = new JointAngleLimits2D();
        this.rgdbody2D.constraints = RigidbodyConstraints2D.None;
        limit.min = -30f;
        limit.max = 30f;
        playerController.bodyJoint.limits = limit;

        limit = new JointAngleLimits2D();
        limit.min = -40;
        limit.max = 40;
        playerController.headJoint.limits = limit;
    }
}
