#!/bin/bash
# Stand-in for the printer: a CUPS virtual PDF printer (Debian's printer-driver-cups-pdf) that
# writes each job as a PDF into the submitting user's $HOME/PDF. It starts cupsd where it is not
# running yet and makes the printer the default destination; running it again does no harm.
set -e
running() { lpstat -r 2>/dev/null | grep -q "scheduler is running"; }
if ! running; then
    cupsd
    for i in $(seq 50); do running && break; sleep 0.2; done
fi
# Letter paper: on an A4 default, CUPS shrinks the pages and the pre-printed offsets no longer hold.
lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd -o PageSize=Letter
lpadmin -d PDF
