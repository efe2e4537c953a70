using System;
using System.Windows.Forms;
using CapstoneProjectAEReader.Business.E_book_Reader;
using CapstoneProjectAEReader.Entities.Models;

// Starts the control as a reader program would: the book named on the command line, docked in a form.
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        var reader = new epubReaderControl(args[0]) { Dock = DockStyle.Fill };
        Ebook ebook = reader.GenerateEbookObj(args[0]);
        Console.WriteLine("Title: " + ebook.Title);
        Console.WriteLine("Author: " + ebook.Author);
        Console.WriteLine("Publisher: " + ebook.Publisher);
        Console.WriteLine("Pages: " + ebook.PageCount);
        Console.WriteLine("Bookmarks: " + ebook.BookmarkPath);

        var form = new Form { Text = ebook.Title, Width = 800, Height = 600 };
        form.Controls.Add(reader);
        Application.Run(form);
    }
}
