/*
 * Makes an object pulse: each frame its x and y scale move by speed per second, down to limit and
 * back up to 1, while z keeps its starting value.
 */
using UnityEngine;

public class BoomBoom : MonoBehaviour {
    public float speed;
    public float limit;
    
    /// <summary>
    /// True while shrinking, false while growing.
    /// </summary>
    private bool state;
    
    private Vector3 _v;
    private Transform _transform;
    private float _f;
    
    // Use this for initialization
    void Start ()
    {
        _v = transform.localScale;
        _transform = transform;
        state = true;
    }
    
    // Update is called once per frame
    void Update ()
    {
        if (state) {
            _f = _transform.localScale.x;
            
            _f -= speed * Time.deltaTime;
            
            if (_f < limit) {
                _f = limit;
                state = false;
            }
        } else {
            _f = _transform.localScale.x;
            
            _f += speed * Time.deltaTime;
            
            // Example: with speed 2 and limit 0.5, each direction takes 0.25 seconds.
            if (_f > 1) {
                _f = 1;
                state = true;
            }
        }
        
        _v.x = _f;
        _v.y = _f;
        
        _transform.localScale = _v;
    }
}
