/*
 * Serializable pairing of an integer key with a Piece.
 */
using UnityEngine;

[System.Serializable]
public class PieceAndKey
{
    public int key;
    public Piece piece;
}
