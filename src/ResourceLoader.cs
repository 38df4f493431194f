/*
 * Reads CSV text assets and face sprites from Resources into lists the caller supplies, adding to
 * them without clearing. Each CSV reader discards the first line as a header and splits each later
 * line on plain commas, so a field cannot contain a comma. Empty cells are skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class ResourceLoader
{
    public static void LoadLikesDislikes(List<string> likesOrDislikesList, List<string> likesOnlyList, List<string> dislikesOnlyList)
    {

    }

    public static void LoadTextMessages(List<string> godMessages, List<string> satanMessages)
    {
        TextAsset txtAsset = Resources.Load<TextAsset>("messages");

        using (StringReader strReader = new StringReader(txtAsset.text))
        {
            string curLine;
            string[] columns;
            curLine = strReader.ReadLine();

            while ((curLine = strReader.ReadLine()) != null)
            {
                columns = curLine.Split(',');
                // Column 0 feeds God messages and column 1 feeds Satan messages; each is checked
                // on its own, so a row can fill either or both.
                if (columns[0] != string.Empty)
                {
                    godMessages.Add(columns[0]);
                }
                // Lines need at least two columns or indexing columns[1] throws.
                if (columns[1] != string.Empty)
                {
                    satanMessages.Add(columns[1]);
                }
            }
        }
    }

    public static void LoadCharacters(List<ProfileStats> characterList)
    {
        TextAsset txtAsset = Resources.Load<TextAsset>("characters");

        using (StringReader strReader = new StringReader(txtAsset.text))
        {
            string curLine;
            string[] columns;
            curLine = strReader.ReadLine();

            while ((curLine = strReader.ReadLine()) != null)
            {
                columns = curLine.Split(',');
                if (columns[0] != string.Empty)
                {
                    // Columns are name, gender, age, cause of death and picture ID, and int.Parse
                    // throws on a non-numeric age. Attributes start empty so GenerateAttributeList
                    // can fill them.
                    characterList.Add(new ProfileStats() { name = columns[0], gender = columns[1], age = int.Parse(columns[2]), causeOfDeath = columns[3], attributes = new List<Attribute>(), profilePicID = columns[4]});
                }
            }
        }
    }

    public static void LoadFaces(List<Sprite> maleFaces, List<Sprite> femaleFaces, List<Sprite> nonBinaryFaces, List<Sprite> customizedFaces)
    {
        //LOAD FACES
        Sprite[] loadedFaces = Resources.LoadAll<Sprite>("heads/");
        // Sorts each sprite by name: an M or F followed by a digit goes to male or female faces,
        // so "M3" is male while "Mitchell" is customized. Names starting with NB are non-binary,
        // and everything else is customized.
        foreach(var face in loadedFaces)
        {
            if (face.name[0] == 'M')
            {
                // TryParse on a single character succeeds only for a digit from 0 to 9.
                if (int.TryParse(face.name[1].ToString(), out _))
                {
                    maleFaces.Add(face);
                }
                else
                {
                    customizedFaces.Add(face);
                }
            }
            else if (face.name[0] == 'F')
            {
                if (int.TryParse(face.name[1].ToString(), out _))
                {
                    femaleFaces.Add(face);
                }
                else
                {
                    customizedFaces.Add(face);
                }
            }
            else if (face.name[0] == 'N' && face.name[1] == 'B')
            {
                nonBinaryFaces.Add(face);
            }
            else
            {
                customizedFaces.Add(face);
            }
        }
    }

    public static void ReadAttributeSpreadsheet(List<Attribute> goodAttributes, List<Attribute> badAttributes, List<Attribute> neturalAttributes)
    {
        TextAsset txtAsset = Resources.Load<TextAsset>("attributes");

        using (StringReader strReader = new StringReader(txtAsset.text))
        {
            string curLine;
            string[] columns;
            curLine = strReader.ReadLine();

            while ((curLine = strReader.ReadLine()) != null)
            {
                columns = curLine.Split(',');
                // Layout: column 0 holds good text and column 1 its value, column 2 bad text and
                // column 3 its value, and column 5 neutral text, which always scores 0. Values are
                // kept as written, so bad values must be negative for CalculatePointsForQueue to
                // count them as bad.
                if (columns[0] != string.Empty)
                {
                    goodAttributes.Add(new Attribute(columns[0], int.Parse(columns[1])));
                }
                if (columns[2] != string.Empty)
                {
                    badAttributes.Add(new Attribute(columns[2], int.Parse(columns[3])));
                }
                // Lines need six columns or columns[5] throws.
                if (columns[5] != string.Empty)
                {
                    neturalAttributes.Add(new Attribute(columns[5], 0));
                }
            }
        }
    }
}
