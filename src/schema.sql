CREATE TABLE IF NOT EXISTS shippingpricingtable (
    Sh_IdShippingPricing serial PRIMARY KEY,
    Sh_AmountShippingPricing numeric(18,2) NOT NULL
);

CREATE TABLE IF NOT EXISTS payment (
    id_payment serial PRIMARY KEY,
    amount double precision,
    email text,
    mihpay_id text,
    mode text,
    name text,
    payment_date timestamp,
    payment_status text,
    phone text,
    product_info text,
    txn_id text
);
