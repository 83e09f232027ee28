/*
 * Holds a card's value and shows its front or back sprite according to the flip flag.
 */
using UnityEngine;

public class Card : MonoBehaviour
{
    public int number;
    public bool flip;
    public Sprite front, back;
    public SpriteRenderer _SpriteRenderer;

    private void Awake()
    {
        _SpriteRenderer = GetComponent<SpriteRenderer>();
        // Cards start face down. SetFlip needs the renderer fetched on the line above.
        SetFlip(false);
    }
    void Update()
    {

    }

    public void SetFlip(bool flip)
    {
        this.flip = flip;
        if(!flip)
        {
            _SpriteRenderer.sprite = back;
        }
        else
        {
            _SpriteRenderer.sprite = front;
        }
    }
    public bool IsFlip()
    {
        return flip;
    }

    /// <summary>
    /// Manager's scoring lowers an ace from 11 to 1 through this setter.
    /// </summary>
    public void SetNumber(int number)
    {
        this.number = number;
    }

    public int GetNumber()
    {
        return number;
    }
}
