/*
 * Holds an avatar's appearance as the names of Resources assets plus a skin colour. It moves this
 * between XML files in the Avatars folder under the persistent data path, XML text assets bundled
 * in Resources, and a semicolon-separated string. Both XML loaders fill in "face1" when the data
 * lacks a face name. Equality compares the look only: it ignores the name and face and allows a
 * tolerance on colour.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using System.Xml.Serialization;
using Path = System.IO.Path;
using Directory = System.IO.Directory;
using File = System.IO.File;

[XmlRoot("PlayerData")]
[Serializable()]
public class PlayerData
{
    public string name;
    public string trikotName;
    public string hairName;
    public string hairMatName;
    public string shoeMatName;
    public Color skinColor;
    public string faceName;
    private float shotStrength;
    private float baseAcce;
    private float jumpStrength;
    private float maxSpeed;

    public static PlayerData LoadXML(string filename)
    {
        PlayerData ap = null;
        XmlSerializer serializer = new XmlSerializer(typeof(PlayerData));
        string path = Path.Combine(Application.persistentDataPath, "Avatars/");
        // The file is the given name plus ".xml"; FileMode.Open throws if it is missing, so
        // CheckIfXMLExists can be used first.
        Stream stream = new FileStream(path + filename + ".xml", FileMode.Open);
        ap = serializer.Deserialize(stream) as PlayerData;
        stream.Close();
        // Data without a faceName element deserializes to null here and gets the default face.
        if (ap.faceName == null)
            ap.faceName = "face1";
        return ap;
    }

    public static PlayerData LoadDefaultXML(string filename)
    {
        PlayerData ap = null;
        XmlSerializer serializer = new XmlSerializer(typeof(PlayerData));
        string path = "PlayerData/" + filename;
        TextAsset textA = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        StringReader stream = new StringReader(textA.text);
        XmlTextReader reader = new XmlTextReader(stream);
        // A null resolver keeps the reader from fetching external resources referenced in the
        // text.
        reader.XmlResolver = null;
        ap = serializer.Deserialize(reader) as PlayerData;
        stream.Close();
        reader.Close();
        if (ap.faceName == null)
            ap.faceName = "face1";
        return ap;
    }

    public virtual bool SaveXML()
    {
        string path = Path.Combine(Application.persistentDataPath, "Avatars/");
        XmlSerializer serializer = new XmlSerializer(typeof(PlayerData));
        XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
        // Declares the littleFootball prefix on the root element of the written XML.
        ns.Add("littleFootball", "littleFootball");
        Directory.CreateDirectory(path);
        // The file is named after the name field, the same value the load, delete and exists
        // helpers take as filename; FileMode.Create overwrites an existing file.
        Stream stream = new FileStream(path + name + ".xml", FileMode.Create);
        if (stream != null)
        {
            serializer.Serialize(stream, this, ns);
            stream.Close();
            return true;
        }
        else
        {
            return false;
        }
    }

    public virtual PlayerData Clone()
    {
        // Copies the seven public fields; the private stat fields stay at 0.
        PlayerData np = new PlayerData();
        np.hairMatName = hairMatName;
        np.hairName = hairName;
        np.name = name;
        np.faceName = faceName;
        np.shoeMatName = shoeMatName;
        np.skinColor = skinColor;
        np.trikotName = trikotName;
        return np;
    }

    public static PlayerData CreateDefault()
    {
        PlayerData d = new PlayerData();
        d.hairMatName = "hairBlond";
        d.hairName = "hair1male";
        d.name = "Little Guy";
        d.shoeMatName = "shoe1";
        d.skinColor = new UnityEngine.Color(1.0f, 0.765f, 0.56f);
        d.trikotName = "germany";
        d.faceName = "face1";
        return d;
    }

    public override string ToString()
    {
        // The field order must match FromString; for example, CreateDefault gives "Little
        // Guy;hairBlond;hair1male;shoe1;germany;1;0.765;0.56;face1". A name containing ';' shifts
        // every later field.
        return name + ";" + hairMatName + ";" + hairName + ";" + shoeMatName + ";" + trikotName + ";" + skinColor.r +
            ";" + skinColor.g + ";" + skinColor.b + ";" + faceName;
    }

    public static PlayerData FromString(string @string)
    {
        // Needs at least nine parts or the indexing throws; alpha is not carried, so it stays at
        // the Color default of 0.
        string[] parts = @string.Split(';');
        PlayerData d = new PlayerData();
        d.name = parts[0];
        d.hairMatName = parts[1];
        d.hairName = parts[2];
        d.shoeMatName = parts[3];
        d.trikotName = parts[4];
        d.skinColor.r = float.Parse(parts[5]);
        d.skinColor.g = float.Parse(parts[6]);
        d.skinColor.b = float.Parse(parts[7]);
        d.faceName = parts[8];
        return d;
    }

    public static bool DeleteXML(string filename)
    {
        string path = Path.Combine(Application.persistentDataPath, "Avatars/" + filename + ".xml");
        if (File.Exists(path))
        {
            File.Delete(path);
            return true;
        }
        else
        {
            return false;
        }
    }

    public static bool CheckIfXMLExists(string filename)
    {
        return File.Exists(Path.Combine(Application.persistentDataPath, "Avatars/" + filename + ".xml"));
    }

    public virtual bool Equals(PlayerData other)
    {
        // Stops at the first mismatch; colour channels match within 0.01, so 0.560 and 0.565 count
        // as equal. This is an overload and does not override object.Equals.
        bool b = other.hairMatName.Equals(hairMatName);
        if (b)
        {
            b = other.hairName.Equals(hairName);
        }
        if (b)
        {
            b = other.shoeMatName.Equals(shoeMatName);
        }
        if (b)
        {
            b = other.trikotName.Equals(trikotName);
        }
        if (b)
        {
            b = Mathf.Abs(other.skinColor.r - skinColor.r) < 0.01f;
        }
        if (b)
        {
            b = Mathf.Abs(other.skinColor.g - skinColor.g) < 0.01f;
        }
        if (b)
        {
            b = Mathf.Abs(other.skinColor.b - skinColor.b) < 0.01f;
        }
        return b;
    }

    /// <summary>
    /// Each stat getter returns a constant 50, whatever the private fields hold.
    /// </summary>
    public virtual int GetShotStrength()
    {
        return 50;
    }

    public virtual int GetBaseAcceleration()
    {
        return 50;
    }

    public virtual int GetJumpStrength()
    {
        return 50;
    }

    public virtual int GetMaxSpeed()
    {
        return 50;
    }
}
