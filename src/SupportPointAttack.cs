/*
 * Declares an empty component with no fields and no behaviour.
 */
using UnityEngine;

public class SupportPointAttack : MonoBehaviour
{
	
}
