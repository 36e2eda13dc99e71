/*
 * Unpacks a CZIP archive into a folder under Globals.TEMP_FOLDER named after the archive, picks
 * the one data file it holds, and reads coordinates and other values from its metadata. open()
 * clears and refills that folder, extracting an entry only after _isinsideunpackdir() confirms it
 * lands inside it. It then chooses DAT, RDF or GPS, passes any images and the archive itself to
 * Helpers, and parses the .cmeta files. GatorCheck() uses the same folder scheme but extracts only
 * RDF entries, so AccessRDF can judge them. close(), or failing that the finalizer, removes the
 * folder, and the static owner map decides which instance may do so.
 */
using FendaNor.Common;
using Ionic.Zip;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;


namespace FendaNor.Model
{
    public class AccessCZIP
    {
        private string _fn;
        private string _czipfn;
        private string _basefn;
        private string _tempdir;
        private string _unpackdir;
        private string _filetype;
        /// <summary>
        /// Full path of the chosen data file inside the unpack folder, set once open() has picked a
        /// type.
        /// </summary>
        private string _datafile;
        private string _latitude;
        private string _longitude;
        private string _imagedir;
        /// <summary>
        /// Header-to-value pairs from the last .cmeta file whose lines paired up; stays null when
        /// no such file is found or none parses.
        /// </summary>
        private Dictionary<string, string> _metadata;
        // The instance whose open() or GatorCheck() last took each unpack folder, by a token per
        // instance, so a dropped instance's finalizer leaves a folder a newer instance now uses.
        private static readonly ConcurrentDictionary<string, object> _folderowner = new ConcurrentDictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Compared by reference against the owner map, so two instances that use the same folder
        /// name are still told apart.
        /// </summary>
        private readonly object _token = new object();

        public string              FileName               { get { return _fn; } }
        public string              FileType               { get { return _filetype; } }
        public string              DataFile               { get { return _datafile; } }
        public Dictionary<string, string> MetaData        { get { return _metadata; } }
        public string              Latitude               { get { return _latitude; } }
        public string              Longitude              { get { return _longitude; } }

        public string ImageDir
        {
            get { return _imagedir; }
            set
            {
                // A trailing backslash is added when missing, so C:\img becomes C:\img\; a null
                // value throws at EndsWith.
                _imagedir = value;
                if (!_imagedir.EndsWith(@"\"))
                {
                    _imagedir = _imagedir + @"\";
                }
            }
        }

        public string TempDir
        {
            get { return _tempdir; }
            set
            {
                // Same rule as ImageDir: after any non-null set the stored path ends in a
                // backslash.
                _tempdir = value;
                if (!_tempdir.EndsWith(@"\"))
                {
                    _tempdir = _tempdir + @"\";
                }
            }
        }

        public AccessCZIP(string fn = null, string imagedir = null, string tempdir = null)
        {
            // Without a file name the instance stays empty until open() is called; with one, the
            // archive is opened as a non-Gator archive.
            if (fn != null)
            {
                open(fn, isGator: false, imagedir: imagedir, tempdir: tempdir);
            }
        }

        /// <summary>
        /// Removes the unpack folder if open() left one behind and no newer instance has taken a
        /// folder of the same name since. A delete error is swallowed, as one thrown on the
        /// finalizer thread ends the process; the folder is then left to the next open() of that
        /// name or to the clean of TEMP_FOLDER at start-up.
        /// </summary>
        ~AccessCZIP()
        {
            object owner;
            if (_unpackdir != null && _folderowner.TryGetValue(_unpackdir, out owner) && owner == _token)
            {
                try
                {
                    close();
                }
                catch (Exception)
                { }
            }
        }



        //===========================================================================================================
        //                      Access functions
        //===========================================================================================================


        //+++++++++++++++++++++++++++++++++++++++++++
        public string open(string filename, bool isGator, string imagedir = null, string tempdir = null)
        {
            // _czipfn is what Helpers.MoveCZIP receives at the end; _basefn stays empty until a
            // data file is chosen.
            _fn = filename;
            _czipfn = filename;
            _basefn = "";

            // Archives with the same base name share this folder, so earlier contents are wiped
            // first. A delete can fail while files are still held, so it is retried every 50 ms
            // and, as in close(), the last error is rethrown after 40 attempts (about two seconds).
            _unpackdir = Path.Combine(Globals.TEMP_FOLDER, Path.GetFileNameWithoutExtension(_fn));
            // Ownership is taken before the wipe, so an older instance that used the same folder
            // name will no longer delete it from its finalizer.
            _folderowner[_unpackdir] = _token;
            int t = 40;
            while (Directory.Exists(_unpackdir))                        //Make sure we really delete it
            {
                try
                {
                    Directory.Delete(_unpackdir, recursive: true);
                }
                catch (Exception)
                {
                    if ((--t) <= 0) throw;
                }
                Thread.Sleep(50);
            }
            Directory.CreateDirectory(_unpackdir);

            // A failure on any entry, including one whose path would leave the folder, removes the
            // whole folder through close() and surfaces as error 102 naming that entry.
            using (ZipFile zip = ZipFile.Read(_fn))
            {
                foreach (ZipEntry e in zip)
                {
                    try
                    {
                        if (!_isinsideunpackdir(e.FileName))
                        {
                            throw new IOException($"Entry <{e.FileName}> lies outside the unpack folder");
                        }
                        e.Extract(_unpackdir, ExtractExistingFileAction.OverwriteSilently);
                    }
                    catch
                    {
                        close();
                        throw new NumberedException(102, $"CZIP File: Unable to unzip file <{e.FileName}>");
                    }
                }
            }

            // Only top-level files are searched, so data files inside subfolders of the archive
            // are not seen.
            List<string> datlist = Directory.GetFiles(_unpackdir, "*.dat").ToList();
            List<string> rdflist = Directory.GetFiles(_unpackdir, "*.rdf").ToList();
            List<string> gpslist = Directory.GetFiles(_unpackdir, "UpdatedGPS_*.cmeta").ToList();

            // A type is accepted only when exactly one such file exists, checked in the order DAT,
            // RDF, GPS. Two .dat files and one .rdf give RDF; two of each and no GPS file give
            // error 208.
            if (datlist.Count == 1)
            {
                _filetype = "DAT";
                _datafile = datlist[0];
                _basefn = datlist[0];
            }
            else if (rdflist.Count == 1)
            {
                _filetype = "RDF";
                _datafile = rdflist[0];
                _basefn = rdflist[0];
            }
            else if (gpslist.Count == 1)
            {
                _filetype = "GPS";
                _datafile = gpslist[0];
                _basefn = gpslist[0];
            }
            else
            {
                throw new NumberedException(208, "CZIP File: No DAT or RDF file found");
            }

            string[] imgExtensions = { ".jpg", ".png" };
            // The match is case-insensitive on the end of the full path, so a.JPG counts. The name
            // passed on with the images is the data file's name without extension.
            var images = Directory.GetFiles(_unpackdir).Where(imagefile => imgExtensions.Any(imagefile.ToLower().EndsWith)).ToList();

            if (images.Count > 0)
            {
                Helpers.MoveImages(Path.GetFileNameWithoutExtension(_basefn), images, FileType, isGator);
            }

            // Latitude, Longitude and MetaData are filled here from the files still in the unpack
            // folder.
            _readmetadata();

            Helpers.MoveCZIP(_czipfn, FileType, isGator);

            return _filetype;
        }



        //+++++++++++++++++++++++++++++++++++++++++++
        public void close()
        {
            // With no unpack folder only _fn is cleared. After a successful delete _unpackdir
            // becomes null, which also stops the finalizer from acting on this instance.
            if (_unpackdir != null)
            {
                int t = 40;
                while (Directory.Exists(_unpackdir))
                {
                    try
                    {
                        Directory.Delete(_unpackdir, recursive: true);
                    }
                    catch(Exception e)
                    {
                        // Unlike open(), the 50 ms wait comes only after a failed delete, and the
                        // 40th failure rethrows.
                        if ((--t) <= 0) throw e;
                        Thread.Sleep(50);
                    }
                }
                _unpackdir = _latitude = _longitude = null;
            }
            _fn = null;
        }



        //+++++++++++++++++++++++++++++++++++++++++++
        public bool GatorCheck(string fn)
        {
            //**************************************************************
            if (!Directory.Exists(Globals.TEMP_FOLDER))
                Directory.CreateDirectory(Globals.TEMP_FOLDER);

            // Takes the same folder open() would use for an archive of this base name. The wipe
            // here has no retry, so a failing delete throws straight to the caller.
            _unpackdir = Path.Combine(Globals.TEMP_FOLDER, Path.GetFileNameWithoutExtension(fn));
            _folderowner[_unpackdir] = _token;

            while (Directory.Exists(_unpackdir))                        //Make sure we really delete it
            {
                Directory.Delete(_unpackdir, recursive: true);
                Thread.Sleep(50);
            }
            Directory.CreateDirectory(_unpackdir);

            using (ZipFile zip = ZipFile.Read(fn))
            {
                foreach (ZipEntry e in zip)
                {
                    try
                    {
                        // Only RDF entries are extracted, matched on the extension without regard
                        // to case.
                        if (Path.GetExtension(e.FileName).ToLower() == ".rdf")
                        {
                            if (!_isinsideunpackdir(e.FileName))
                            {
                                throw new IOException($"Entry <{e.FileName}> lies outside the unpack folder");
                            }
                            e.Extract(_unpackdir, ExtractExistingFileAction.OverwriteSilently);
                        }
                        // The prefix test is case-sensitive and runs on the full entry name, so an
                        // UpdatedGPS_ file inside a subfolder does not match. A match returns true
                        // at once, leaving the rest of the archive unread and the folder in place.
                        if (e.FileName.StartsWith("UpdatedGPS_"))
                        {
                            return true;
                        }
                    }
                    catch
                    {
                        close();
                        throw new NumberedException(102, $"CZIP File: Unable to unzip file <{e.FileName}>");
                    }
                }
            }

            // Zero or several RDF files give false and leave the extracted files in the folder
            // until the next open() or GatorCheck() of that name wipes it.
            List<string> rdflist = Directory.GetFiles(_unpackdir, "*.rdf").ToList();

            if (rdflist.Count == 1)
            {
                AccessRDF a = new AccessRDF(null, null);
                bool isGator = a.IsGator(rdflist[0]);
                a.close();

                // The pause and the ignored IOException mean a folder still held after AccessRDF
                // closes is left for the next open() or GatorCheck() of that name to wipe.
                Thread.Sleep(100);
                try
                {
                    Directory.Delete(_unpackdir, recursive: true);
                }
                catch(IOException)
                { }
                return isGator;
            }

            return false;
        }


        //+++++++++++++++++++++++++++++++++++++++++++
        private bool _isinsideunpackdir(string entryname)
        {
            // Both paths are made absolute and the base gets exactly one trailing separator, so
            // C:\T\A\ cannot match a sibling C:\T\AB. For C:\T\A, the entry ..\B\x.rdf resolves to
            // C:\T\B\x.rdf and fails, while sub\x.rdf gives C:\T\A\sub\x.rdf and passes.
            string basedir = Path.GetFullPath(_unpackdir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string target = Path.GetFullPath(Path.Combine(basedir, entryname));
            return target.StartsWith(basedir, StringComparison.OrdinalIgnoreCase);
        }


        //+++++++++++++++++++++++++++++++++++++++++++
        private void _readmetadata()
        {
            // Every .cmeta file except UpdatedGPS_ ones is parsed, in the order GetFiles returns
            // them. Each one replaces _metadata, so the last one that parses wins.
            foreach (string f in Directory.GetFiles(_unpackdir, "*.cmeta").ToList())
            {
                if (!Path.GetFileName(f).StartsWith("UpdatedGPS_"))
                {
                    StreamReader file = new StreamReader(f);
                    try
                    { 
                        // The first line holds names and the second holds values, paired by
                        // position. The lines "Name, Latitude" and "A,51.2" yield NAME=A and
                        // LATITUDE=51.2; keys are upper-cased and trimmed, values are kept as they
                        // are.
                        List<string> names = new List<string>(file.ReadLine().Split(','));
                        List<string> data = new List<string>(file.ReadLine().Split(','));

                        _metadata = names.ToDictionary(x => x.ToUpper().Trim(), x => data[names.IndexOf(x)]);

                        _latitude = _metadata["LATITUDE"];
                        _longitude = _metadata["LONGITUDE"];
                    }
                    catch
                    {
                        // A missing second line, fewer values than names, a repeated name, or no
                        // LATITUDE or LONGITUDE key all land here and set both coordinates to
                        // empty. _metadata keeps the dictionary from the last ToDictionary call
                        // that succeeded.
                        _latitude = "";
                        _longitude = "";
                    }
                    finally
                    {
                        file.Close();
                    }
                }
            }
            return;
        }
    }
}
