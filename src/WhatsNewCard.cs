/*
 * Asset holding one news card's image, title and message.
 */
using UnityEngine;

public class WhatsNewCard : ScriptableObject
{
  public Sprite _image;
  public string _name;
  public string _msg;
}
