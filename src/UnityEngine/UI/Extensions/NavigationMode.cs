/*
 * Declares whether UI navigation is automatic or set manually.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace UnityEngine.UI.Extensions
{
	public enum NavigationMode { Auto, Manual }
}
