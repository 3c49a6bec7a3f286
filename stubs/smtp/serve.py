#!/usr/bin/python3
# Stands in for the mail server the scheduler service sends reports and error reports through: an
# SMTP server on 127.0.0.1:<port> that stores each received mail in <folder>/<n>.txt, decoded:
# its From, To, Subject and attachment names as header lines, then the text of its body.
# Usage: serve.py <port> <folder>   (Python 3.11's smtpd module)
import email, email.policy, itertools, os, sys, warnings
warnings.simplefilter('ignore', DeprecationWarning)
import asyncore, smtpd

port, folder = int(sys.argv[1]), sys.argv[2]
count = itertools.count(1)


class Server(smtpd.SMTPServer):
    def process_message(self, peer, mailfrom, rcpttos, data, **kwargs):
        msg = email.message_from_bytes(data, policy=email.policy.default)
        body = msg.get_body(('plain', 'html'))
        attachments = ', '.join(p.get_filename() for p in msg.iter_attachments())
        text = 'From: %s\nTo: %s\nSubject: %s\nAttachments: %s\n\n%s' % (
            msg['From'], msg['To'], msg['Subject'], attachments, body.get_content() if body else '')
        name = os.path.join(folder, '%d.txt' % next(count))
        with open(name + '.part', 'w', encoding='utf-8') as f:
            f.write(text)
        os.replace(name + '.part', name)


Server(('127.0.0.1', port), None, decode_data=False)
asyncore.loop()
