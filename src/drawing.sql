CREATE TABLE IF NOT EXISTS report (
    report_id INTEGER,
    student_name TEXT,
    mission_num INTEGER,
    training_num INTEGER,
    stime TEXT,
    etime TEXT,
    ttime TEXT,
    time_num INTEGER,
    tline_num INTEGER,
    vline_num INTEGER,
    p_num INTEGER,
    w_num INTEGER,
    m_num INTEGER,
    value_num INTEGER
);
