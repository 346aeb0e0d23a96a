/*
 * Pins this object's height at 0.05 every frame while keeping its x and z.
 */
using UnityEngine; 
namespace IXSARIA { 
public class CharacterShadow : MonoBehaviour {

	float height = 0.05f;

	 void Update () {
		transform.position = new Vector3 (transform.position.x, height, transform.position.z);
		}
	}
}
