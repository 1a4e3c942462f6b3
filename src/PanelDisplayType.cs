/*
 * Whether a panel starts displayed or shut by default.
 */
using UnityEngine;
using GooglePlayGames.BasicApi.Multiplayer;



public enum PanelDisplayType{
   DefaultDisplay,
   DefaultShut
}
