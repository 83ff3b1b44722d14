using UnityEngine;
using Com.Data.Database;

namespace Code.Actor
{
	/// <summary>
	/// Empty component with no behaviour; Start and Update do nothing.
	/// </summary>
	public class TowerUtility : MonoBehaviour
	{
	
		// Use this for initialization
		void Start ()
		{
		}
	
		// Update is called once per frame
		void Update ()
		{
		}
	}

}
