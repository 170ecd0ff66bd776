using UnityEngine;
using Spine.Unity;

/// <summary>
/// Plays the player's Spine animations and sets the skin that shows the player's pole. Every name
/// follows one rule from the character's name: "booger_jump" is booger's jump, "booger_red" its red skin.
/// </summary>
public class SpineManager : MonoBehaviour
{
    // The looping boost and fever animations are started once; CharController calls their states every
    // physics step and clears these flags when the phase ends.
    public static bool startState = false;
    public static bool feverState = false;

    private SkeletonAnimation skeletonAnimation;

    private void Awake()
    {
        // Awake runs before any Start, so CharController.Start can already call in. The statics outlive
        // a scene load, so a new round starts with both phases closed.
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        startState = false;
        feverState = false;
    }

    public void WaitState(string characterName)
    {
        SetAnimation(characterName, "wait", true);
    }

    public void StartJumpState(string characterName)
    {
        if (!startState)
        {
            startState = true;
            SetAnimation(characterName, "start", true);
        }
    }

    public void JumpState(string characterName)
    {
        SetAnimation(characterName, "jump", false);
    }

    public void FeverState(string characterName)
    {
        if (!feverState)
        {
            feverState = true;
            SetAnimation(characterName, "fever", true);
        }
    }

    public void DeathState(string characterName)
    {
        SetAnimation(characterName, "death", false);
    }

    public void RedSkin(string characterName)
    {
        SetSkin(characterName, "red");
    }

    public void BlueSkin(string characterName)
    {
        SetSkin(characterName, "blue");
    }

    private void SetAnimation(string characterName, string state, bool loop)
    {
        skeletonAnimation.AnimationState.SetAnimation(0, string.Format("{0}_{1}", characterName, state), loop);
    }

    private void SetSkin(string characterName, string pole)
    {
        skeletonAnimation.Skeleton.SetSkin(string.Format("{0}_{1}", characterName, pole));
        skeletonAnimation.Skeleton.SetSlotsToSetupPose();
    }
}
