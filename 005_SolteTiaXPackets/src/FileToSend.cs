/*
 * Immutable record of one file prepared for sending: identifier, title, length, hash, creation
 * time, path on disk and paths of its signature files.
 */
using System;
using System.Collections.Generic;

namespace SolteTia.XPackets
{
    public sealed class FileToSend
    {
        public FileToSend(int id, string title, long length,
                           string beltHash, DateTime createTs, string filePath, List<string> sigPaths)
        {
            Id = id;
            Title = title;
            Length = length;
            BeltHash = beltHash;
            CreateTs = createTs;
            FilePath = filePath;
            // The signature path list is stored by reference, so later changes by the caller show
            // through SigPaths.
            SigPaths = sigPaths;
        }

        public int Id { get; }
        public string Title { get; }
        public long Length { get; }
        public string BeltHash { get; }
        public DateTime CreateTs { get; }
        public string FilePath { get; }
        public List<string> SigPaths { get; }
    }
}
