using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Linq;
using System.Windows.Forms;
using System;
using System.Xml.Serialization;
using Cyronex.Utils;

namespace MXreport.Types
{
    public class ReportBuilderException : Exception
    {
        public ReportBuilderException() : base() { }
        public ReportBuilderException(String description) : base(description) { }
        public ReportBuilderException(String description, Exception innerException) : base(description, innerException) { }
    }

    [XmlRoot("Reports")]
    public class ReportDb  : List<ReportItem>
    {
        public const string FileName = "reports.xdb";
        public const string MutexName = "Cyronex.MXreport.ReportsDb";

        public ReportDb()
        {}

        // Create an report database, sync it with the disk.
        // Save it, if dirty.
        public static ReportDb Create(string root)
        {
            // The named mutex is shared across processes, so Create and GetPathById_ anywhere on
            // the machine take turns reading the file. Sync runs only when the loaded list is
            // empty, so a non-empty file is returned as read.
            var mutex = new Mutex(false, MutexName);
            bool acquired = false;

            try
            {
                try { acquired = mutex.WaitOne(10000); }
                catch( AbandonedMutexException ) { acquired = true; throw; }
                if( !acquired )
                    throw new ApplicationException(String.Format("Timed out waiting for access to {0}", FileName));
                // keep trying for a long while, to let another thread to finish this work (synchronization) and release it

                ReportDb db = CreateFromFile(root);

                // sync the record with the file system
                if( db.Count == 0 && db.Sync() )
                    db.Save();

                return db; 
            }
            catch( Exception )
            {
                // Any failure in the block, including the file-lock timeout or a deserialization
                // error, is shown as this message and rethrown as ApplicationException.
                string msg = string.Format("Access is denied to {0}. Please make sure that MxReport has permissions to access the folder.",
                                           root);
                MessageBox.Show(msg,
                                "Access denied",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                throw new ApplicationException(msg);
            }
            finally
            {
                if( acquired )
                    mutex.ReleaseMutex();
            }
        }

        // as of version 3.3.37.258, this method is called whenever user wants to print a report (to find the report path from its ID)
        // executing this method multiple times in parallel sometimes leads to exceptions
        // more specifically, the first execution sometimes fails to find the path for a given ID and returns an empty string
        // this happened because whenever a report is printed, the program checks if zrt and frx reports match (syncs them), which means it adds the report path to the list in RAM or removes it
        // if the configuration form is opened in parallel, another syncing is done and it may conflict with the first one, thus leading to this problem
        // to resolve this problem I added a mutex that prevents another sync from being executed in parallel
        public static string GetPathById_(Guid id)
        {
            ReportDb reportsDb;

            Mutex syncMutex = new Mutex(false, MutexName);
            bool acquired = false;

            try
            {
                try { acquired = syncMutex.WaitOne(10000); }
                catch( AbandonedMutexException ) { acquired = true; throw; }
                if( !acquired )
                    throw new ApplicationException(String.Format("Timed out waiting for access to {0}", FileName));
                // Only reads the file without syncing; the lookup runs on this copy after the
                // mutex is released.
                reportsDb = CreateFromFile(GlobalConstants.RootReportsPath);
            }
            finally
            {
                // At the end, release.
                if( acquired )
                    syncMutex.ReleaseMutex();
            }

            return reportsDb.GetPathById(id);
        }

        static readonly object sync = new object();

        // Create the ReportsDb.  Note that this simply reads the latest version from disk.
        static ReportDb CreateFromFile(string root_)
        {
            string filePath = Path.Combine(root_, FileName);
            ReportDb db = null;
            // A missing or zero-length file gives an empty list.
            if(File.Exists(filePath) && FileUtils.GetFileSize(filePath) > 0)
            {
                // if file is in use (mxcc might be updating it), wait for a while
                DateTime startTime = DateTime.Now;
                // Polls once per second and gives up after about 30 seconds.
                while(FileUtils.IsFileLocked( filePath, FileAccess.Read ))
                {
                    if( (DateTime.Now - startTime).TotalSeconds > 30 )
                        throw new ApplicationException(String.Format("File {0} is in use by another program", filePath));
                    Thread.Sleep( 1000 );
                }

                SerializationUtils.DeserializeObject(out db, filePath); // Deserialize
            }
            else
            {
                db = new ReportDb(); // empty
            }

            // The private root field is not written to the XML, so it must be set after every
            // load; Sync and Save both depend on it.
            db.root = root_;
            return db;
        }

        // Synchronize the reports in the location with the disk.  Returns true id database has changed
        public bool Sync()
        {
            bool modified = false;

            // A missing folder leaves the list untouched and reports no change.
            if( !Directory.Exists(root) )
                return false;

            // The lock object is static, so Sync calls on all instances in this process run one at
            // a time.
            lock(sync)
            {
                // retrieve latest data from the disk 
#pragma warning disable CS8602 // Dereference of a possibly null reference.
                var fileList = Directory.EnumerateFiles(root, "*.*", SearchOption.AllDirectories).Where( s => s.EndsWith(".zrt") | s.EndsWith(".frx") );

                // Walks backward so RemoveAt does not shift entries that are still to be checked.
                for(int i = Count - 1; i >= 0; i --)
                {
                    // fileList is lazy, so each Any call enumerates the folder again. Paths are
                    // compared ignoring case.
                    if( !fileList.Any(x => x.Equals(this[i].Path, StringComparison.OrdinalIgnoreCase)) )
                    {
                        RemoveAt(i);
                        modified = true;
                    }
                }

                foreach(var file in fileList)
                {
                    // Only paths not already listed are added, ignoring case, so no duplicates
                    // come from a rescan.
                    if( this.Where(x => x.Path.ToLower() == file.ToLower()).Select(x=> 1).Count() <= 0)
                    {
                        Add(file);
                        modified = true;
                    }
                }
            }
#pragma warning restore CS8602 // Dereference of a possibly null reference.

            return modified;
        }


        // Save the database to disk
        public void Save( )
        {
            SerializationUtils.SerializeObject( this, Path.Combine(root, FileName) );
        }

        public void Add( string path ) { Add( new ReportItem(path) ); }
        public void Delete( string path )
        {
            // The match is exact and case-sensitive. ToArray takes a copy because removing items
            // while enumerating the list would throw.
            foreach( var item in this.Where( x => x.Path == path ).ToArray() )
                Remove( item );
        }

        public ReportItem ById( Guid id )
        {
            return this.Where( x => x.Id == id ).FirstOrDefault();
        }

        public string GetPathById( Guid id )
        {
            ReportItem item = ById( id );
            
            // An unknown id gives an empty string, not null.
            if (item == null)
                return "";

            return item? .Path;
        }

        public Guid GetIdByPath( string path )
        {
            // An unknown path gives Guid.Empty; the match is case-sensitive.
            return this.Where( x => x.Path == path ).Select( x => x.Id ).FirstOrDefault();
        }

        private string root;
    }

}
