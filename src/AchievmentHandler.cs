/*
 * An empty MonoBehaviour; it has no fields and no methods.
 */
using UnityEngine;

public class AchievmentHandler : MonoBehaviour {

} // AchievmentHandler
