/*
 * Shows one short message at a time in a fixed strip, fading the previous message out while the
 * new one, horizontally centred, fades in. Queued notes wait in a priority-ordered list; after
 * each five-second period, on each QueueNote and once at LoadContent, the front note that has not
 * outlived its valid time is shown, or a tip picked through the engine's number stream when none
 * remains. Note ages only grow when the caller invokes UpdateNoteTimes, and LoadContent must run
 * before Update, Draw or any show call because it creates the labels and the number source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Pelrabex;
using Microsoft.Xna.Framework.Graphics;
using SelbeVan.Xna;
using SelbeVan.Xna.Particles;
using SelbeVan.Common;

namespace PelrabexXna
{
  /// <summary>
  /// Wraps the notification area
  /// </summary>
  public class NotificationControl
  {
    private const int NotificationAreaLength = 920;

    SpriteFont m_Font;

    public Vector2 Position { get; set; }

    private Vector2 m_BaseOffset = new Vector2(498f, 68f);

    public NotificationControl(NoteList tips, NoteList congrats)
    {
      m_Tips = tips;
      m_Congrats = congrats;

      m_NoteQueue = new List<NoteInstance>();
    }

    public void LoadContent(Microsoft.Xna.Framework.Content.ContentManager content, IGameEngine gameEngine)
    {
      rand = gameEngine.Rand;

      m_Font = content.Load<SpriteFont>("MenuFont");

      m_CurrentLabel = new LabelControl();
      m_CurrentLabel.Initialize(m_Font);

      m_CurrentLabel.Text = "Testing this out..";

      m_CurrentLabel.Color = Color.Yellow;
      m_CurrentLabel.Position = m_BaseOffset;

      m_OldLabel = new LabelControl();
      m_OldLabel.Initialize(m_Font);
      m_OldLabel.Color = Color.Yellow;

      m_TimeSinceLastNote = TimeSpan.Zero;
      ShowRandomNote();
    }


    public void ShowRandomCongratulations()
    {
      int index = rand.Next(m_Congrats.Count - 1);
      ShowNote(new NoteInstance(m_Congrats.GetNote(index)));
    }

    private TimeSpan m_TimeSinceLastNote;

    public void Update(GameTime gameTime)
    {
      // The five-second period is subtracted rather than reset so leftover time carries over, e.g.
      // 5.016 s accumulated leaves 0.016 s.
      m_TimeSinceLastNote += gameTime.ElapsedGameTime;
      if (m_TimeSinceLastNote > TimeSpan.FromSeconds(5))
      {
        m_TimeSinceLastNote -= TimeSpan.FromSeconds(5);
        ShowRandomNote();
      }

      m_CurrentLabel.Update(gameTime);
      m_OldLabel.Update(gameTime);
    }

    public void Draw(SpriteBatch batch)
    {
      // Labels with empty text are skipped, so the old label draws nothing until a first
      // replacement happens.
      if (!string.IsNullOrEmpty(m_OldLabel.Text))
      {
        m_OldLabel.DrawDuringSpriteBatch(batch);
      }
      if (!string.IsNullOrEmpty(m_CurrentLabel.Text))
      {
        m_CurrentLabel.DrawDuringSpriteBatch(batch);
      }
    }

    private INumStream rand;
    private Note m_CurrentNote = null;

    private List<NoteInstance> m_NoteQueue;
    public void QueueNote(Note note)
    {
      //Find place to insert
      int index = 0;
      index = 0;
      // Inserts before the first entry of strictly lower priority, so equal priorities keep
      // arrival order: with queue priorities 5, 3, 3 a new 3 lands at index 3 and a new 4 at index
      // 1.
      for (; index < m_NoteQueue.Count; index++)
      {
        if (m_NoteQueue[index].Priority < note.Priority)
        {
          break;
        }
      }

      m_NoteQueue.Insert(index, new NoteInstance(note));

      // The front of the queue is shown at once, which may replace the note currently on screen.
      ShowNextNote();
    }

    public void UpdateNoteTimes(GameTime gameTime)
    {
      for (int a = 0; a < m_NoteQueue.Count; a++)
      {
        m_NoteQueue[a].TimeSinceAdded += gameTime.ElapsedGameTime;
      }
    }

    private LabelControl m_CurrentLabel;
    private LabelControl m_OldLabel;

    public void ShowRandomNote()
    {
      ShowNextNote();
    }

    NoteList m_Tips;
    NoteList m_Congrats;

    public void ShowNextNote()
    {
      NoteInstance noteToShow = null;
      //Find the highest priority node that hasn't expired yet
      while (m_NoteQueue.Count > 0)
      {
        NoteInstance next = m_NoteQueue.First();
        m_NoteQueue.RemoveAt(0);
        if (next.TimeSinceAdded < next.TimeValid)
        {
          noteToShow = next;
          break;
        }
      }

      if (noteToShow == null)
      {
        int index = rand.Next(m_Tips.Count - 1);
        noteToShow = new NoteInstance(m_Tips.GetNote(index));
      }

      ShowNote(noteToShow);
    }

    public void ShowNote(Note note)
    {
      try
      {
        // Skipped only before the first note, so the opening note has no fading predecessor.
        if (m_CurrentNote != null)
        {
          m_OldLabel.Text = m_CurrentLabel.Text;
          m_OldLabel.Position = m_CurrentLabel.Position;
          m_OldLabel.EnqueueAnimation(AnimationLoader.CreateIAnimation(
            GameContext.Resources.GetResource<AnimationConfig>("NotifyTextDisappearOpacityAnim")));
        }

        m_CurrentNote = note;

        m_CurrentLabel.Text = m_CurrentNote.Message;
        float size = m_Font.MeasureString(m_CurrentNote.Message).X;

        // Centres the text within the 920-pixel area: a 300-pixel message is placed at X = 498 +
        // (920 - 300) / 2 = 808.
        m_CurrentLabel.Position = m_BaseOffset + new Vector2((NotificationAreaLength - size) / 2f, 0);

        m_CurrentLabel.EnqueueAnimation(AnimationLoader.CreateIAnimation(
          GameContext.Resources.GetResource<AnimationConfig>("NotifyTextAppearOpacityAnim")));
      }
      catch
      {
        m_CurrentNote = new NoteInstance("??????", 1000, TimeSpan.MaxValue);
      }
    }
  }

  public class NoteInstance : Note
  {
    public NoteInstance(Note note) : this(note.Message, note.Priority, note.TimeValid) {}

    public NoteInstance(string msg, int priority, TimeSpan validTime) :
      base(msg, priority, validTime)
    {
      TimeSinceAdded = TimeSpan.FromMilliseconds(0);
    }

    public TimeSpan TimeSinceAdded
    {
      get;
      set;
    }
  }
}
