/*
 * Keeps the top ten names and scores, highest first, in two parallel arrays. load reads them from
 * a file and falls back to built-in defaults on failure; save writes them in the same layout.
 * check_add and add find a new score's rank, and draw adds the formatted table to the talk window.
 */
using System.Globalization;

using Microsoft.Xna.Framework;

namespace ElflandReloaded
{
  //=========================================================================================
  //                                                         Classes for Storing Scores
  //=========================================================================================
  public class high_score_object
  {
    /// <summary>
    /// Names and scores share an index; index 0 is rank 1.
    /// </summary>
    public string[] name;
    public long[] score;

    //-------------------------------------------------------------------------------------------
    public const string NORMAL_FILE_NAME = "ELFLAND1.NOR";
    public const string EASY_FILE_NAME = "ELFLAND1.EAS";
    public const string VERY_EASY_FILE_NAME = "ELFLAND1.VER";

    //-------------------------------------------------------------------------------------------
    public high_score_object()
    {
      // The names stay null until init or load fills them.
      this.name = new string[(short)HighScoreCons.NUMBER_HIGH_SCORES];
      this.score = new long[(short)HighScoreCons.NUMBER_HIGH_SCORES];
    }

    //-------------------------------------------------------------------------------------------
    public bool init()
    {
      //...........................................................................
      short c = 0;
      // This gives every slot a default name, which the ten assignments below then overwrite one
      // by one.
      for (; c < (short)HighScoreCons.NUMBER_HIGH_SCORES; c++)
        this.name[c] = "Dana Whitlow";

      //...........................................................................
      this.name[0] = "Pinewood Pixel Studio";
      this.name[1] = "pinewoodpixel.example";
      this.name[2] = "Galax-e-mail";
      this.name[3] = "Biscuit";
      this.name[4] = "Dana Whitlow";
      this.name[5] = "Rory Whitlow";
      this.name[6] = "Pinewood Pixel Studio";
      this.name[7] = "pinewoodpixel.example";
      this.name[8] = "Dana Whitlow";
      this.name[9] = "Rory Whitlow";

      //...........................................................................
      c = 0;
      // With every score at 0, only a positive score can enter the table.
      for (;c < (short)HighScoreCons.NUMBER_HIGH_SCORES; c++)
        this.score[c] = 0;

      return true;
    }

    //-------------------------------------------------------------------------------------------
    public void load(string file_name)
    {
      file_object file = new file_object();
      if (file.init_read(file_name))
      {
        try
        {
          // The file holds all ten names first, then all ten scores. This order must match save.
          short c;
          for (c = 0; c < (short)HighScoreCons.NUMBER_HIGH_SCORES; c++)
            name[c] = file.reader.ReadString();

          for (c = 0; c < (short)HighScoreCons.NUMBER_HIGH_SCORES; c++)
            score[c] = file.reader.ReadInt64();
        }
        catch { Global.error.init("Error: Unable to load high scores."); }

        file.close();

        // A failed read may have changed some entries already, but init rewrites the whole table,
        // so no half-loaded mix remains.
        if (Global.error.error())
          init();
      }
      else
        init();

      // This runs on every path, including when the file couldn't be opened.
      Global.error.restore();
    }

    //-------------------------------------------------------------------------------------------
    public bool save(string file_name)
    {
      file_object file = new file_object();
      bool retval;
      // Returns true only if the file opened and no error is set after writing.
      if (file.init_write(file_name))
      {
        try
        {
          for (short c = 0; c < (short)HighScoreCons.NUMBER_HIGH_SCORES; c++)
            file.writer.Write(name[c]);

          for (short c = 0; c < (short)HighScoreCons.NUMBER_HIGH_SCORES; c++)
            file.writer.Write(score[c]);
        }
        catch { Global.error.init("Error: Unable to save high scores."); }

        file.close();

        retval = !Global.error.error();
      }
      else
        retval = false;

      return retval;
    }

    //-------------------------------------------------------------------------------------------
    public short check_add(long score_value)
    {
      //...........................................................................
      //  Returns 0 if not big enough.  Otherwise the 1-based rank
      //...........................................................................
      short c = -1;
      // This stops at the first index whose score is below score_value, or at 9, the last index.
      // It relies on the table being sorted highest first. For example, with scores 500, 400, 300,
      // a value of 350 stops at index 2 and returns rank 3.
      do
        c++;
      while (c != 9 && score_value <= score[c]);

      // Ties stay below the existing entry because of <=. A value equal to score[9] returns 0.
      return (short)((score_value > score[c]) ? (c + 1) : 0);
    }

    //-------------------------------------------------------------------------------------------
    public short add(long score_value)
    {
      //...........................................................................
      //  Returns 0 if not added.  Otherwise where it was added
      //...........................................................................
      short c = -1;
      short retval;
      // Uses the same search as check_add, so for the same table both return the same rank.
      do
        c++;
      while (c != 9 && score_value <= score[c]);

      if (score_value > score[c])
      {
        // Moves entries from index c through 8 down one place, dropping the old tenth entry. When
        // c is 9, nothing moves.
        for (short n = 9; n >= c + 1; n--)
        {
          name[n] = name[n - 1];
          score[n] = score[n - 1];
        }

        // Only the score is written here. name[c] keeps the name it held before the shift, which
        // is now also at c + 1.
        score[c] = score_value;
        retval = (short)(c + 1);
      }
      else
        retval = 0;

      return retval;
    }

    //-------------------------------------------------------------------------------------------
    public void draw(short highlighted_score)
    {
      for (short c = 0; c < (short)HighScoreCons.NUMBER_HIGH_SCORES; c++)
      {
        string high_score_string = (c + 1).ToString(CultureInfo.InvariantCulture);
        // Rank 10 gets one space and lower ranks get two, so every name starts after four
        // characters.
        if (c + 1 < 10)
          high_score_string += ".  ";
        else
          high_score_string += ". ";
        high_score_string += name[c];

        string score_string = score[c].ToString(CultureInfo.InvariantCulture);

        string total_string;
        string space_string = "";
        // Spaces are added one at a time until the measured width reaches 950, so the scores line
        // up on the right. At least one space is always added, even when the name alone is already
        // wider.
        do
        {
          space_string += " ";
          total_string = high_score_string + space_string + score_string;
        }
        while (Draw.measure_string(total_string).X < 950);

        // The highlighted rank is a highlighted centred line. With no highlight (below 1), the 1st,
        // 3rd, 5th and other odd ranks are highlighted to stripe the table.
        if (c + 1 == highlighted_score || (highlighted_score < 1 && (c & 1) == 0))
          Global.talk_window.add(total_string, (sbyte)TalkCons.HIGHLIGHT_CENTER);
        else
          Global.talk_window.add(total_string, (sbyte)TalkCons.CENTER);
      }
    }
  }
}
