using UnityEngine;

/// <summary>
/// The scene object of a pooled bullet: follows the simulated Bullet and carries its graphic.
/// </summary>
public class BulletBody : MonoBehaviour
{
    public BulletGraphic bulletGraphic { get; set; }

    public void UpdatePosition(Vector3 _position)
    {
        transform.position = _position;
    }

    public void SetRotation(Quaternion _rotation)
    {
        transform.rotation = _rotation;
    }

    public void SetActive(bool _active)
    {
        gameObject.SetActive(_active);
    }

    /// <summary>
    /// Attaches a graphic at the bullet's start, facing its direction; a null graphic leaves the body bare.
    /// </summary>
    public void SetGraphic(BulletGraphic _graphic, Vector3 _position, Vector3 _direction, float _distancePerStep, int _lifeSteps)
    {
        bulletGraphic = _graphic;
        if (_graphic == null)
        {
            return;
        }
        _graphic.transform.SetParent(transform);
        _graphic.transform.position = _position;
        if (_direction != Vector3.zero)
        {
            _graphic.transform.rotation = Quaternion.LookRotation(_direction, Vector3.up);
        }
        _graphic.gameObject.SetActive(true);
    }
}
