/*
 * Plain data record for one alarm row in a report, with the open date held both as text and as a
 * DateTime, plus category, scanner, assignee, completion and detail text.
 */
using System;

namespace ObnoLix
{
    public class AlarmReportEntry
    {
        public int Id;
        public string Status;
        public string Category;
        public string OpenDate;
        public DateTime OpenDateGraphDT;
        public string OpenDateGraph;
        public string Message;
        public string ScannerId;
        public string AssignedTo;
        public string CompletionDate;
        public string Detatils;
    }
}
