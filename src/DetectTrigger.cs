using UnityEngine;
using DG.Tweening;

public class DetectTrigger : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Touching an object named "area" raises this sprite to sorting order 19.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {

        if (other.name == "area")
        {
            GetComponent<SpriteRenderer>().sortingOrder = 19;
        }


    }
}
