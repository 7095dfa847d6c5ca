/*
 * Contract for objects that take damage as an integer amount.
 */
using UnityEngine;

public interface IDamageable
{
    public void Damage(int val);
}
