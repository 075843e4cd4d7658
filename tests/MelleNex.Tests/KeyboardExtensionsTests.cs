/*
 * Checks KeyboardShortcut.IsKeyDown and IsKeyHeld against the test input: down only in the frame
 * in which the whole combination is complete, held while all its keys stay pressed, and an unbound
 * shortcut never firing. Dispose releases every key.
 */
using System;

using BepInEx.Configuration;

using UnityEngine;

using Xunit;

namespace MelleNex.Tests
{
	public class KeyboardExtensionsTests : IDisposable
	{
		public void Dispose() => Input.ReleaseAll();

		[Fact]
		public void ShortcutNeedsAllItsModifiersHeld()
		{
			KeyboardShortcut shortcut = new(KeyCode.K, KeyCode.LeftControl, KeyCode.LeftShift);
			Input.Press(KeyCode.K);
			Assert.True(new KeyboardShortcut(KeyCode.K).IsKeyDown());
			Input.Press(KeyCode.LeftControl);
			// The main key is down but Shift is not yet held.
			Assert.False(shortcut.IsKeyDown());
			Assert.False(shortcut.IsKeyHeld());

			Input.Press(KeyCode.LeftShift);
			Assert.True(shortcut.IsKeyDown());
			Assert.True(shortcut.IsKeyHeld());

			// The next frame ends the down state, while the keys stay held.
			Input.NextFrame();
			Assert.False(shortcut.IsKeyDown());
			Assert.True(shortcut.IsKeyHeld());
		}

		[Fact]
		public void UnboundShortcutNeverFires()
		{
			KeyboardShortcut shortcut = new(KeyCode.None);
			Input.Press(KeyCode.None);
			Assert.False(shortcut.IsKeyDown());
			Assert.False(shortcut.IsKeyHeld());
		}
	}
}
