/*
 * Reveals the Text component's starting content one character every TimeToTyping seconds, turning
 * '#' into a line break. Half a second after the last character, it shows the next button and sets
 * EndTyping. Start captures the text and then clears it, so the content must be in place before
 * Start runs. SkippingType stops the reveal, shows the full text at once and ends the same way.
 */
using UnityEngine;
using UnityEngine.UI;

public class TypeWriterText : MonoBehaviour
{
    public Text ObjectOnType;
    private string TextToType;
    public float TimeToTyping = 0.05f;

    public GameObject ButtonNext;

    private string[] _arrayType;
    private int _len;
    private string _typingText;
    private int _indexNow;
    private bool _endTyping;

    public bool EndTyping
    {
        get { return _endTyping; }
    }

    // Start is called before the first frame update
    void Start()
    {
        TextToType = ObjectOnType.text;
        _len = TextToType.Length;

        _arrayType = new string[_len];
        for (int i = 0; i < _len; i++)
        {
            _arrayType[i] = TextToType[i].ToString();
        }

        ButtonNext.SetActive(false);
        _endTyping = false;
        ObjectOnType.text = string.Empty;
        _indexNow = 0;
        InvokeRepeating("TypeText", TimeToTyping, TimeToTyping);
    }

    void TypeText()
    {
        _typingText = ObjectOnType.text;

        // Example: "Hi#there" is shown as "Hi" and "there" on two lines.
        if(_arrayType[_indexNow] == "#")
        {
            _typingText += '\n';
            _indexNow++;
        }
        else
        {
            _typingText += _arrayType[_indexNow++];
        }

        ObjectOnType.text = _typingText;

        // Stops once _indexNow reaches _len, which is right after the last character is appended.
        // Example: a 3-character text stops on the third tick.
        if((_indexNow + 1) > _len)
        {
            CancelInvoke("TypeText");
            Invoke("EndTutorialFase", 0.5f);
        }
    }

    public void SkippingType()
    {
        CancelInvoke("TypeText");
        // Replace produces the same final text the reveal would have built.
        ObjectOnType.text = TextToType.Replace("#", "\n");
        Invoke("EndTutorialFase", 0.5f);
    }

    void EndTutorialFase() {
        _endTyping = true;
        ButtonNext.SetActive(true);
    }
}
