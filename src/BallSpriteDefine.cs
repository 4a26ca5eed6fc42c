/*
 * Maps level-data codes to ball sprite types and keeps a static type-to-sprite lookup built from
 * an inspector list. Awake fills that lookup and then publishes the instance.
 * ConvertDataCharToType turns a code into a type and sends numeric codes of 100 or more to
 * ConvertGroupDataToType. That method makes a weighted pick among the group's members and passes
 * the chosen member back through ConvertDataCharToType. Several steps rely on the declaration
 * order of BallSpriteType.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class BallSpriteDefine : MonoBehaviour
{
    #region Cache link to the Object
    public static BallSpriteDefine instance;

    public BallSprite[] ballSpriteList;

    /// <summary>
    /// Static, so every instance shares it; each Awake replaces it with a freshly built dictionary.
    /// </summary>
    public static Dictionary<BallSpriteType, Sprite> ballSpriteDic;

    private void Awake()
    {
        ballSpriteDic = new Dictionary<BallSpriteType, Sprite>();

        for (int i = 0; i < ballSpriteList.Length; i++)
        {
            // When the list holds the same type twice, the first entry wins and later ones are
            // skipped, so Add never throws on a duplicate.
            if (!ballSpriteDic.ContainsKey(ballSpriteList[i].type))
                ballSpriteDic.Add(ballSpriteList[i].type, ballSpriteList[i].sprite);
        }

        // Assigned only after the dictionary is complete.
        instance = this;
    }


    /// <summary>
    /// Shuffles the sprites of enum values 1 to 5, which are b_1 to b_5 by declaration order, among
    /// those five types. All five need an entry, or the dictionary indexer throws.
    /// </summary>
    private void RandomBall()
    {
        List<Sprite> spriteList = new List<Sprite>();

        for (int i = 1; i < 6; i++)
        {
            spriteList.Add(ballSpriteDic[(BallSpriteType)i]);
        }

        // Sorting on a random key drawn per element gives a random permutation of the five
        // sprites.
        spriteList = spriteList.OrderBy(x => UnityEngine.Random.value).ToList();

        for (int i = 1; i < 6; i++)
        {
            ballSpriteDic[(BallSpriteType)i] = spriteList[i - 1];
        }
    }

    #endregion Cach Link To The Object

    #region Ball Sprite Define
    [System.Serializable]
    public struct BallSprite
    {
        public BallSpriteType type;
        public Sprite sprite;
    }

    /// <summary>
    /// Integer values follow declaration order: b_0 is 0, b_1 to b_5 are 1 to 5, and b_b1 to b_b4
    /// are consecutive. Casts and the offset arithmetic below depend on this, so inserting or
    /// reordering members shifts their results.
    /// </summary>
    public enum BallSpriteType
    {
        b_0,
        b_1,
        b_2,
        b_3,
        b_4,
        b_5,
        b_6,
        b_7,
        b_8,
        b_9,
        b_m,
        b_a,
        b_b1,
        b_b2,
        b_b3,
        b_b4,
        b_b5,
        b_c,
        b_d,
        b_d1,
        b_e,
        b_g,
        b_h,
        b_i,
        b_j,
        b_k,
        b_l,
        b_n,
        b_p,
        b_power,
        b_10,
        b_11,
        b_12,
        b_13,
        b_14,
        b_15,
        b_16,
        b_17,
        b_18,
        b_19,
        b_20,
        b_21,
        b_22,
        b_23,
        b_28,
        b_i_bomb,
        b_i_rainbow,
        b_i_firebomb,
        b_i_earth_quake,
        b_31,
        b_31_2,
        B_BLACK,
        B_PINK,
        B_GRAY,
        B_LIGHT_BLUE
    }

    public BallSpriteType ConvertGroupDataToType(string groupName)
    {
        LevelDataJSONGroups group = GameManager.dataDic[GameManager.curretnLevel].levelDataJSON.groups[groupName];

        int randomValue = LevelControl.instance.groupsRandom[groupName];

        // Scales the stored integer into the weight range, for example 2500 becomes 0.25.
        float finalValue = randomValue / 10000f;

        float total = 0;

        Dictionary<string, float> bubblesGroup = group.bubblesInGroup;

        // Walks the members in the dictionary's enumeration order, adding up weights until the
        // running total reaches the target. With weights "1":0.2 and "2":0.5 and a target of 0.25,
        // the total is 0.2 and then 0.7, so "2" is chosen and becomes b_2.
        for (int i = 0; i < bubblesGroup.Keys.Count; i++)
        {
            string bubbleInGroup = bubblesGroup.Keys.ElementAt(i);
            total += group.bubblesInGroup[bubbleInGroup];

            if (total >= finalValue)
                return ConvertDataCharToType(bubbleInGroup);
        }

        // Reached when the weights add up to less than the target, or when the group is empty.
        return BallSpriteType.b_0;
    }

    public BallSpriteType ConvertDataCharToType(string dataChar)
    {
        int groupId;
        // Only non-negative integers of at least 100 count as group names; codes such as "99" or
        // "-1" go to the switch.
        if (int.TryParse(dataChar, out groupId) && groupId >= 100)
            return ConvertGroupDataToType(dataChar);

        switch (dataChar)
        {
            case "0":
                return BallSpriteType.b_0;

            case "1":
                return BallSpriteType.b_1;

            case "2":
                return BallSpriteType.b_2;

            case "3":
                return BallSpriteType.b_3;

            case "4":
                return BallSpriteType.b_4;

            case "5":
                return BallSpriteType.b_5;

            case "6":
                return BallSpriteType.b_6;

            case "7":
                return BallSpriteType.b_7;

            case "8":
                return BallSpriteType.b_8;

            case "9":
                return BallSpriteType.b_9;

            case "10":
                return BallSpriteType.b_10;

            case "11":
                return BallSpriteType.b_11;

            case "12":
                return BallSpriteType.b_12;

            case "13":
                return BallSpriteType.b_13;

            case "14":
                return BallSpriteType.b_14;

            case "15":
                return BallSpriteType.b_15;

            case "16":
                return BallSpriteType.b_16;

            case "17":
                return BallSpriteType.b_17;

            case "18":
                return BallSpriteType.b_18;

            case "19":
                return BallSpriteType.b_19;

            case "20":
                return BallSpriteType.b_20;

            case "21":
                return BallSpriteType.b_21;

            case "22":
                return BallSpriteType.b_22;

            case "23":
                return BallSpriteType.b_23;

            case "28":
                return BallSpriteType.b_28;

            case "31":
                return BallSpriteType.b_31;

            case "m":
                return BallSpriteType.b_m;

            case "a":
                return BallSpriteType.b_a;

            case "b":
                // Random.Range with int arguments excludes the maximum, so the offset is 0 to 3
                // and the result is b_b1 to b_b4. It is never b_b5.
                return BallSpriteType.b_b1 + UnityEngine.Random.Range(0, 4);

            case "c":
                return BallSpriteType.b_c;

            case "d":
                return BallSpriteType.b_d;

            case "e":
                return BallSpriteType.b_e;

            case "g":
                return BallSpriteType.b_g;

            case "h":
                return BallSpriteType.b_h;

            case "i":
                return BallSpriteType.b_i;

            case "j":
                return BallSpriteType.b_j;

            case "k":
                return BallSpriteType.b_k;

            case "l":
                return BallSpriteType.b_l;

            case "n":
                return BallSpriteType.b_n;

            case "p":
                return BallSpriteType.b_p;
        }

        // Any code the switch does not match falls back to b_1.
        return BallSpriteType.b_1;
    }
    #endregion Ball Define
}
