/*
 * A ScriptableObject type with no members, so its assets carry no data.
 */
using UnityEngine;


namespace InControl
{
	public class ICadePluginPath : ScriptableObject
	{
	}
}
