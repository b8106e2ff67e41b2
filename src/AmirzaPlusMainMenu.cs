using UnityEngine;

/// <summary>
/// The plus mode's main menu. PlayIntro plays the character's intro when the menu opens.
/// </summary>
public class AmirzaPlusMainMenu : SimpleMenu<AmirzaPlusMainMenu>
{
    [HideInInspector]
    public bool PlayIntro;
    public PlusCharacter Character;

    void OnEnable()
    {
        if (PlayIntro)
        {
            PlayIntro = false;
            Character.AnimationCall("intro");
        }
    }

    /// <summary>
    /// Back from an abandoned crossy level.
    /// </summary>
    public void AbandonGame()
    {
        Linker.Link.LevelMg.Clear();
    }
}
