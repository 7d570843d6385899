/*
 * Persists logs in numbered files under logs/{name}, used by LpLogger for its main and debug
 * streams. Add appends to an in-memory list and rewrites that box's file with the whole list,
 * moving to the next number after BoxSize logs. A reader calls GetFullBoxNumbers, loads each box
 * and deletes it once it is handled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BackendLibrary.CacheFolder;

namespace BackendLibrary.LogFolder
{
    /// <summary>
    /// Logs kept in numbered box files of up to BoxSize logs. The box being filled is rewritten on
    /// each log; every other box on disk counts as full.
    /// </summary>
    public class LogCacheBoxes
    {
        private const int BoxSize = 50;
        private readonly string _folder;
        private readonly List<Log> _current = new List<Log>();
        /// <summary>
        /// -1 means no box has been chosen yet in this process; the first Add picks one.
        /// </summary>
        private int _currentBox = -1;

        public LogCacheBoxes(string name)
        {
            _folder = "logs/" + name;
        }

        internal void Add(Log log)
        {
            lock (this)
            {
                if (_currentBox < 0)
                {
                    // With 3.xml and 5.xml on disk the new box is 6; with none it is 1. An earlier
                    // partial box is never appended to.
                    _currentBox = BoxNumbers().DefaultIfEmpty(0).Max() + 1;
                }
                _current.Add(log);
                CacheFile.Save(BoxName(_currentBox), _current.ToArray());
                if (_current.Count >= BoxSize)
                {
                    _current.Clear();
                    _currentBox++;
                }
            }
        }

        public List<int> GetFullBoxNumbers()
        {
            lock (this)
            {
                // Before the first Add, _currentBox is -1, so every box on disk counts as full,
                // including a partly filled one from an earlier run.
                return BoxNumbers().Where(n => n != _currentBox).OrderBy(n => n).ToList();
            }
        }

        public Log[] LoadFromCacheBox(int box)
        {
            return CacheFile.Load<Log[]>(BoxName(box));
        }

        public void DeleteCacheBox(int box)
        {
            File.Delete(CacheFile.PathOf(BoxName(box)));
        }

        private string BoxName(int box)
        {
            return _folder + "/" + box + ".xml";
        }

        private IEnumerable<int> BoxNumbers()
        {
            string folder = CacheFile.PathOf(_folder);
            if (!Directory.Exists(folder))
            {
                return new int[0];
            }
            // An .xml file whose name is not a number makes Convert.ToInt32 throw.
            return Directory.GetFiles(folder, "*.xml").Select(f => Convert.ToInt32(Path.GetFileNameWithoutExtension(f)));
        }
    }
}
