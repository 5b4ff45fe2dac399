/*
 * Switches among the main, spellbook and credits panels, keeping one of the three active, and
 * moves controller focus to that panel's first button. Every panel change runs the same steps: set
 * the three active flags, clear the current selection, then select the panel's entry button.
 * ExitGame quits the application.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LevelLoaderMainMenu : LevelLoader
{
    public GameObject CreditsMenu;
    public GameObject SpellMenu;
    public GameObject MainMenu;

    public GameObject FirstMainButton;
    public GameObject FirstSpellButton;
    public GameObject FirstCreditsButton;

    public void ExitGame()
    {
        Application.Quit();
    }

    public void BackButton()
    {
        CreditsMenu.SetActive(false);
        SpellMenu.SetActive(false);
        MainMenu.SetActive(true);
        // Clearing the selection first makes the next call select the button again even if it was
        // already the selected object.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(FirstMainButton);
    }

    public void SpellbookButton()
    {
        CreditsMenu.SetActive(false);
        SpellMenu.SetActive(true);
        MainMenu.SetActive(false);
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(FirstSpellButton);
    }

    public void CreditsButton()
    {
        CreditsMenu.SetActive(true);
        SpellMenu.SetActive(false);
        MainMenu.SetActive(false);
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(FirstCreditsButton);
    }
}
