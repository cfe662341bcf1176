/*
 * Defines an immutable playing card with a value from 1 to 13 and a suit, plus a color derived
 * from the suit.
 */
using System;
using UnityEngine;

namespace script
{
    public enum Suit
    {
        Hearts,
        Clubs,
        Spades,
        Diamonds,
    }

    public enum Color
    {
        Black,
        Red
    }

    public class Card
    {
        public readonly Suit suit;
        public readonly int value;
        public readonly Color color;

        public Card(int value, Suit suit)
        {
            if (value > 13 || value < 1) throw new ArgumentException("The value must be an integer 1-13. You provided: " + value);
            this.value = value;
            this.suit = suit;
            // Clubs and Spades are black, while Hearts and Diamonds are red.
            color = suit == Suit.Clubs || suit == Suit.Spades ? Color.Black : Color.Red;
        }
    }
}
