/*
 * Declares three game states as a plain enum: Start, Win, Loss.
 */
using UnityEngine;

public enum GameState { Start, Win, Loss }
