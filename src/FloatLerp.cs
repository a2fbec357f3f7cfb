/*
 * Moves a float linearly toward a target at speed units per unscaled second, one step per Update
 * call. Assigning value sets only the target and direction, Set jumps at once, and IsDone reports
 * arrival.
 */
using UnityEngine;

public class FloatLerp {
    float _value;
    float _target;
    float _speed =  1f;
    float _direction = 1f;

    public FloatLerp() {
        _speed = 1f;
    }

    public FloatLerp(float Speed) {
        _speed = Speed;
    }

    public FloatLerp(float Speed, float Value) {
        _speed = Speed;
        _target = _value = Value;
    }

    public float speed {
        set { _speed = value; }
    }

    public float value {
        get {
            return _value;
        }
        set {
            _target = value;
            // Example: at 0.3, setting 1 picks direction +1; with speed 0.5, a 0.1 s frame then
            // moves it to 0.35.
            if ( _value <= _target ) {
                _direction = 1f;
            } else {
                _direction = -1f;
            }
        }
    }

    public void Update() {
        if ( _value == _target ) {
            return;
        }

        if ( _direction == -1f ) {
            _value -= (_speed * Time.unscaledDeltaTime);
            // Clamping on overshoot makes the last step land exactly on the target, which IsDone's
            // equality test needs.
            if ( _target >= _value ) {
                _value = _target;
            }
        } else {
            _value += (_speed * Time.unscaledDeltaTime);
            if ( _target <= _value ) {
                _value = _target;
            }
        }
    }

    public bool IsDone() {
        return _target == _value;
    }

    public void Set(float value) {
        _target = _value = value;
    }
}
