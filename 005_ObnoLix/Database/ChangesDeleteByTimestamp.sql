DELETE FROM Change WHERE julianday(TimeStamp) < julianday(@Date);
