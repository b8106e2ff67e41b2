/*
 * Plays a character animation and its sound, chosen by a text key: "intro", "chestopen" or "idle".
 * Any other key does nothing.
 */
using UnityEngine;

public class PlusCharacter : MonoBehaviour
{
    public Sprite BackGround;

    public Animator CharacterAnimator;

    public AudioClip IntroMusic;
    public AudioClip ChestOpen;
    public AudioClip IntroMusicStar;

    public void AnimationCall(string nameanim)
    {
        switch (nameanim)
        {
            case "intro":
                CharacterAnimator.Play("Intro_Anim");
                // Only the intro passes true to PlaySound, and the chest sound passes false.
                SoundManager.Manager.PlaySound(SoundEnum.AmirzaPlusIntro, true);
                break;
            case "chestopen":
                CharacterAnimator.Play("OpenChest_Anim");
                SoundManager.Manager.PlaySound(SoundEnum.AmirzaPlusChestOpen, false);
                break;
            // The idle key stops this component's coroutines and plays no sound.
            case "idle":
                StopAllCoroutines();
                CharacterAnimator.Play("Idle_Anim");
                break;
        }
    }
    public void OnDisable()
    {
        // Coroutines are also stopped whenever the component is disabled.
        StopAllCoroutines();
    }
}
