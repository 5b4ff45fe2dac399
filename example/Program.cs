using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

// Plays one match on the engine stand-in: start-up screen, main menu, a round in the arena and the
// end screen, printing what the game shows at each step.
static int Scene() => SceneManager.GetActiveScene().buildIndex;
static string Pills(GameObject player) => $"A:{player.GetComponent<PlayerStats>().PillStorage.Item2} B:{player.GetComponent<PlayerStats>().PillStorage.Item1} X:{player.GetComponent<PlayerStats>().PillStorage.Item3}";
static string Texts(string prefix) => string.Join(" | ", Enumerable.Range(0, 4).Select(i => GameObject.Find(prefix + i).GetComponent<TMP_Text>().text).Where(t => t != ""));

Scenes.Load(0);
Console.WriteLine($"Scene {Scene()}: the start-up screen");
InputSystem.AddDevice<Keyboard>().anyKey.Press();
Scenes.Run(0.02f);
Console.WriteLine($"A key is pressed: scene {Scene()}, the main menu, {EventSystem.current.currentSelectedGameObject.name} selected");

var menu = Object.FindObjectOfType<LevelLoaderMainMenu>();
menu.SpellbookButton();
Scenes.Run(0.02f);
var video = Object.FindObjectOfType<VideoScript>().videoPlayer;
Console.WriteLine($"Spellbook: {EventSystem.current.currentSelectedGameObject.name} selected, video {video.clip.name} playing");
Object.FindObjectOfType<VideoScript>().Next();
Console.WriteLine($"Next: video {video.clip.name} playing");
menu.BackButton();
Console.WriteLine($"Back: main menu, {EventSystem.current.currentSelectedGameObject.name} selected");
menu.LoadNextLevel();
Scenes.Run(0.02f);
Console.WriteLine($"Play: scene {Scene()}, the arena");

GameObject[] players = Scenes.Join(2);
(GameObject red, GameObject blue) = (players[0], players[1]);
Console.WriteLine($"Two gamepads join: {red.name} at {red.transform.position}, {blue.name} at {blue.transform.position}; the round starts");
Scenes.Face(red, blue.transform.position);
Scenes.Cast(red, "XXX");
Console.WriteLine($"{red.name} queues X X X and casts a fireball at {blue.name}: pills {Pills(red)}");
Scenes.Run(3);
Console.WriteLine($"{blue.name} is hit and burns: HP {blue.GetComponent<PlayerStats>().HP}");
red.GetComponent<PlayerMovement>().OnMove(Scenes.Stick(0, 1));
Scenes.Run(0.5f);
red.GetComponent<PlayerMovement>().OnMove(Scenes.Stick(0, 0));
Console.WriteLine($"{red.name} walks over the green pickup: pills {Pills(red)}");
var clock = GameObject.Find("Time").GetComponent<TMP_Text>();
Console.WriteLine($"Round clock: {clock.text}");
while (Scene() == 2)
{
    Scenes.Run(0.1f, 0.1f);
}
Console.WriteLine($"Time is up: scene {Scene()}, the end screen");

for (int i = 0; i < 1000 && GameObject.Find("ButtonCanvas") == null; i++)
{
    Scenes.Run(0.02f);
}
Console.WriteLine($"Scores in rank order: {Texts("Points")}");
Console.WriteLine($"Best stats: {Texts("Stat")}");
Console.WriteLine("The end screen's buttons show; the match is over");
