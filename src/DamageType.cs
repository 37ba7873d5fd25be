/*
 * Lists the two kinds of damage, bullet hits and explosions.
 */
using UnityEngine;

public enum DamageType {Bullet, Explosion }
