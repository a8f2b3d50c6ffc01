/*
 * How players are connected: one device, local network, or online.
 */
using UnityEngine;




public enum GameMode

{

	SinglePlayer, LAN, Online

}
