#!/usr/bin/env bash
# STAND-IN for a printer: starts CUPS with a PDF queue "PDF" (Debian's cups and printer-driver-cups-pdf)
# as the default printer, which Mono's printing finds. Printed pages land as PDF files in $HOME/PDF.
# Run as root: bash stubs/printer/setup.sh
set -e
pgrep -x cupsd >/dev/null || /usr/sbin/cupsd
for i in $(seq 1 50); do lpstat -r >/dev/null 2>&1 && break; sleep 0.2; done
lpadmin -p PDF -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd -E
lpadmin -d PDF
