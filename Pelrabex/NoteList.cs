/*
 * Loads every Note element under a container into a list of messages, each with a priority and a
 * validity time. Missing priority and time fall back to 100 and 10000 ms.
 */
using System;
using System.Collections.Generic;

using SelbeVan.Common;
using System.Xml.Linq;

namespace Pelrabex
{
    public class NoteList : List<Note>
    {
        public void LoadNotes(XElement noteContainer)
        {
            string noteName;
            int priority, timeValid;
            Note note;

            foreach (XElement noteNode in noteContainer.Descendants(Constants.XML.NoteElem))
            {
                noteName = XmlHelpers.GetRequiredStringAttribute(noteNode, Constants.XML.NoteMsgAttr);
                priority = XmlHelpers.GetIntAttribute(noteNode, Constants.XML.NotePriorityAttr, 100);
                timeValid = XmlHelpers.GetIntAttribute(noteNode, Constants.XML.NoteTimeValidAttr, 10000);
                note = new Note(noteName, priority, TimeSpan.FromMilliseconds( timeValid ) );
                Add(note);
            }
        }

        /// <summary>
        /// Hides List&lt;Note&gt;'s indexer: through a NoteList reference, [i] gives the message
        /// string and is read-only. GetNote gives the Note itself, and a List&lt;Note&gt; reference
        /// still uses the base indexer.
        /// </summary>
        public string this[int index] { get { return base[index].Message; } }

        public Note GetNote(int index)
        {
            return base[index];
        }
    }

    public class Note
    {
        public Note(string msg, int priority, TimeSpan validTime)
        {
            Message = msg;
            Priority = priority;
            TimeValid = validTime;
        }

        public string Message { get; private set; }
        public int Priority { get; private set; }

        public TimeSpan TimeValid { get; private set; }
    }
}
