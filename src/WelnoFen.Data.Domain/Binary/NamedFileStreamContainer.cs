/*
 * Bundles a stream with its file name and content type, and owns that stream, so disposing the
 * container disposes it too. An instance whose three values are all null stands for "no content",
 * and HasContent reports which case applies.
 */
using System;
using System.IO;

namespace WelnoFen.Data.Domain.Binary;

public sealed class NamedFileStreamContainer : IDisposable
    {
        /// <summary>
        /// Each read builds a new empty instance, so callers never share one.
        /// </summary>
        public static NamedFileStreamContainer NoContent => new();

        public string FileName { get; }
        public string ContentType { get; }
        public Stream Stream { get; }

        public bool HasContent => Stream != null;

        /// <summary>
        /// Leaves FileName, ContentType and Stream null, which makes HasContent false.
        /// </summary>
        public NamedFileStreamContainer()
        {
        }

        public NamedFileStreamContainer(string fileName, string contentType, Stream stream)
        {
            FileName = fileName;
            ContentType = contentType;
            Stream = stream;
        }

        /// <summary>
        /// The null-conditional call lets empty containers be disposed without error.
        /// </summary>
        public void Dispose()
        {
            Stream?.Dispose();
        }
    }
