/*
 * Plays DataCenter's footstep sound through AudioManager whenever FootStep is called.
 */
using UnityEngine;

public class PlayerAnimatorHelper : MonoBehaviour
{
    public void FootStep()
    {
        AudioManager.Instance.PlayTone(DataCenter.Instance.footStepSound);
    }
}
