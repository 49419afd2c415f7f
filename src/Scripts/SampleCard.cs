/*
 * A plain data holder for a card's number, suit and owner, with no Unity behaviour.
 */
using UnityEngine;

public class SampleCard
{
    public int number;
    public CardType type;
    public Player player;
}
