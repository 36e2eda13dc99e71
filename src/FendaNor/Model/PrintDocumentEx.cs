/*
 * Extends PrintDocument with a settable DataContext so that any object can travel with a print
 * job.
 */
using System;
using System.Drawing.Printing;

namespace FendaNor.Model
{
    public class PrintDocumentEx: PrintDocument
    {
        public Object DataContext { get; set; } 
    }
}
