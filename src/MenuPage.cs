/*
 * Declares MenuPage as a GameUI subclass with no members of its own.
 */
using UnityEngine;

public class MenuPage : GameUI
{

}
