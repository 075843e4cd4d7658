/*
 * Extension methods that test a BepInEx KeyboardShortcut against Unity input. An unset main key
 * never matches, and every modifier must also be held; an empty modifier list always passes.
 */
using BepInEx.Configuration;
using System.Linq;
using UnityEngine;

namespace MelleNex
{
    public static class KeyboardExtensions
    {
        public static bool IsKeyDown(this KeyboardShortcut shortcut)
        {
            // GetKeyDown is true only in the frame the key goes down. IsKeyHeld below uses GetKey,
            // which stays true each frame the key is pressed.
            return shortcut.MainKey != KeyCode.None && Input.GetKeyDown(shortcut.MainKey) && shortcut.Modifiers.All(Input.GetKey);
        }

        public static bool IsKeyHeld(this KeyboardShortcut shortcut)
        {
            return shortcut.MainKey != KeyCode.None && Input.GetKey(shortcut.MainKey) && shortcut.Modifiers.All(Input.GetKey);
        }
    }
}
